/*
 * Plays an area ranged ability in two VFX stages. Play subscribes for animation events and starts
 * the main animation. The action event spawns FireVFX at the minifig or a named prop node and
 * waits for its longest clip to end. When that clip ends, the fire VFX is destroyed, and if HitVFX
 * is set, effects are applied and HitVFX spawns at the opposing team's AoE node, whose clip end
 * completes the ability. CurrentVFX holds whichever stage is live, so battle speed changes rescale
 * it.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;

namespace Game
{
    [Component("Minifig/Ability/RangedAoEAbilityController", false)]
    public class RangedAoEAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {
        [FileName("FireVFX", "*.tx")]
        public string FireVFX { get; set; }

        [FileName("HitVFX", "*.tx")]
        public string HitVFX { get; set; }

        /// <summary>
        /// Null between stages and after the last one, so speed changes then do nothing.
        /// </summary>
        public GameObject CurrentVFX = null;

        public override void Play()
        {
            ActionAnimationManagerComponent animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (animationManager != null)
            {
                animationManager.Subscribe(this);
            }

            CurrentMinifig.PlayAnimation(MainAnimationName);
        }

        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            GameObject propInstance = null;
            // The attach point "root" means the minifig's own object instead of a prop.
            if (attachPoint == "root")
            {
                propInstance = CurrentMinifig.GameObject;
            }
            else
            {
                GameObject prop = CurrentMinifig.GetComponent<AnimationPropsManagerComponent>().GetProp(attachPoint);
                propInstance = prop.GetChildByName(nodeName, true);
            }
          
            if (FireVFX != null)
            {
                CurrentVFX = TemplateUtils.CreateObject(propInstance, FireVFX);
               
                var fireVFXAnimators = CurrentVFX.AllComponents.OfType<EmbeddedAnimatorComponent>();
                // Only the animator with the longest clip is listened to, so the stage ends when
                // the last clip finishes; with clips of 1.2 and 2.0 seconds, the 2.0 one is
                // chosen.
                var anim = fireVFXAnimators.MaxBy(a => a.CurrentClipLength);
                anim.EventHandlers += OnFireVFXComplete;
              
                // Every animator in the fire VFX is scaled, not only the longest.
                fireVFXAnimators.ForEach(a => a.TimeScale = ActionPhaseManager.Instance.BattleSpeed);
                ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
                // Without a HitVFX, effects and completion happen at once while the fire VFX keeps
                // playing until its clip end destroys it.
                if (HitVFX == null)
                {
                    TakeEffects("");
                    OnComplete();
                }
            }
        }

        private void OnFireVFXComplete(object sender, AnimatorEventArgs e)
        {
            // Animator events other than clipEnd are ignored.
            if (e.Name == "clipEnd")
            {
                ((GameObject)sender).GetComponent<EmbeddedAnimatorComponent>().EventHandlers -= OnFireVFXComplete;
                CurrentVFX.Destroy();
                CurrentVFX = null;
                if (HitVFX != null)
                {
                    TakeEffects("");
                    // The hit lands on the side opposite the user's team.
                    GameObject node = CurrentMinifig.IsPlayerTeam ? ActionPhaseManager.Instance.GetAOENode(TeamId.Enemy) : ActionPhaseManager.Instance.GetAOENode(TeamId.Player);
                    CurrentVFX = TemplateUtils.CreateObject(node, HitVFX);
                    // Unlike the fire stage, only the EmbeddedAnimatorComponent on the hit VFX's
                    // root object is listened to and scaled here.
                    CurrentVFX.GetComponent<EmbeddedAnimatorComponent>().EventHandlers += OnHitVFXComplete;
                    CurrentVFX.GetComponent<EmbeddedAnimatorComponent>().TimeScale = ActionPhaseManager.Instance.BattleSpeed;
                }
            }
        }

        private void OnBattleSpeedChanged(object sender, float e)
        {
            // The handler rescales all animators in the current stage's object, fire or hit.
            if (CurrentVFX != null)
            {
                var fireVFXAnimators = CurrentVFX.AllComponents.OfType<EmbeddedAnimatorComponent>();
                fireVFXAnimators.ForEach(a => a.TimeScale = ActionPhaseManager.Instance.BattleSpeed);
            }
        }

        private void OnHitVFXComplete(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                CurrentVFX.GetComponent<EmbeddedAnimatorComponent>().EventHandlers -= OnHitVFXComplete;
   
                ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
                CurrentVFX.Destroy();
                CurrentVFX = null;
                OnComplete();
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);
            // Reports the user as finished to whoever listens for the sequence end.
            OnSequenceComplete.Invoke(Report.User);
        }
    }
}
