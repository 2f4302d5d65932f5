/*
 * Plays a build-object ability: the acting minifig turns to face the main target and plays its
 * main animation. A prepared object is enabled, reparented under the minifig and has its embedded
 * animator restarted at battle speed; the enemy variant is used when an enemy acts and one is set.
 * An animation action event applies effects with HitVFX and then waits for the main animation to
 * end. Only then does completion return the object under this controller, disable it and
 * unsubscribe. Between Play and completion, battle speed changes are forwarded to the object's
 * animator.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;


namespace Game
{
    [Component("Minifig/Ability/BuildObjectAbilityController", false)]
    public class BuildObjectAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {
        public GameObject BuildObject { get; set; } = null;
        public GameObject EnemyBuildObject { get; set; } = null;
        /// <summary>
        /// Evaluated on each access, so Play and OnComplete pick the same object only while the
        /// minifig's team is unchanged; an enemy with no EnemyBuildObject falls back to
        /// BuildObject.
        /// </summary>
        private GameObject BuildObj => (CurrentMinifig.TeamType == TeamId.Enemy && EnemyBuildObject != null) ? EnemyBuildObject : BuildObject;

        [FileName("HitVFX", "*.tx")]
        public string HitVFX { get; set; }

        public override void Play()
        {
            var animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (animationManager != null)
            {
                // Subscribing is what routes OnAnimationEventAction to this controller; OnComplete
                // unsubscribes.
                animationManager.Subscribe(this);
            }

            // Face towards target
            Quaternion lookRotation = Quaternion.LookRotation((MainTarget.GameObject.WorldPosition - CurrentMinifig.GameObject.WorldPosition).GetNormalized(), Vector3.Up);
            CurrentMinifig.GameObject.WorldRotation = lookRotation;

            CurrentMinifig.PlayAnimation(MainAnimationName);

            ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
            BuildObj.Enabled = true;
            BuildObj.Parent = CurrentMinifig.GameObject;

            // The null-conditional skips objects without an area component; otherwise the current
            // turn's attacker controllers are moved relative to the user.
            BuildObj.GetComponent<BuildObjectAreaComponent>()?.MoveMinifigs(ActionPhaseManager.Instance.CurrentTurn.AttackerControllers, Report.User);

            // Resetting Time restarts the object's animation on each use, and TimeScale starts at
            // the current battle speed until OnBattleSpeedChanged updates it.
            BuildObj.GetComponent<EmbeddedAnimatorComponent>().Time = 0f;
            BuildObj.GetComponent<EmbeddedAnimatorComponent>().TimeScale = ActionPhaseManager.Instance.BattleSpeed;
        }

        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            TakeEffects(HitVFX);
            // Completion is deferred to the end of the main animation instead of happening inside
            // the animation event.
            CurrentMinifig.AnimationController.OnAnimationEnded += OnAnimationComplete;
        }

        private void OnAnimationComplete(object sender, string anim)
        {
            // Other animations ending are ignored, and the handler stays attached until the main
            // one ends.
            if (anim == MainAnimationName)
            {
                CurrentMinifig.AnimationController.OnAnimationEnded -= OnAnimationComplete;
                OnComplete();
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;

            // Return area
            BuildObj.Parent = GameObject;
            BuildObj.Enabled = false;

            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);
            OnSequenceComplete?.Invoke(Report.User);
        }

        private void OnBattleSpeedChanged(object sender, float speed)
        {
            BuildObj.GetComponent<EmbeddedAnimatorComponent>().TimeScale = speed;
        }
    }
}
