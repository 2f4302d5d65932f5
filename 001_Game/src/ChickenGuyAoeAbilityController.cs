using Common;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game
{
    /// <summary>
    /// Custom Ability Controller for ChickenSuitGuy's ultimate ability.
    /// Note: Animated fully by animator for now, will consider segmenting in the future.
    /// </summary>
    [Component( "Minifig/Custom Ability/ChickenGuyAoeAbilityController" )]
    public class ChickenGuyAoeAbilityController: ActionPhaseAbilityController
    {
        #region REQUIRED_PROPERTIES

        /// <summary>
        /// VFX to play on hit.
        /// </summary>
        [FileName("HitVFX", "*.tx")]
        public string HitVFX { get; set; }

        #endregion

        #region OPTIONAL_PROPERTIES
        [Description("The distance beyond the AoE node that the chicken travels.")]
        public float ArcOffset { get; set; } = 0.5f;

        #endregion

        #region CONSTANTS

        /// <summary>
        /// Animation clip for animating the Chicken arcing into position.
        /// </summary>
        public const string kAbilityInAnimation = "battle_ability_0_in";

        /// <summary>
        /// Animation clip for animating the Chicken arcing outside position.
        /// </summary>
        public const string kAbilityOutAnimation = "battle_ability_0_out";

        /// <summary>
        /// Sound label to stop the looping spin-kill sound 
        /// </summary>
        private const string kSoundEndLabel = "stop_minifig_chickensuitguy_spin_attack_loop";

        #endregion

        #region FIELDS

        /// <summary>
        /// All the VFX for each target.
        /// </summary>
        List<GameObject> mAllHitVfx;

        /// <summary>
        /// The length of the ability's animation.
        /// </summary>
        float mAbilityAnimLength;

        private bool loopingSFX = false;
        #endregion

        #region OVERRIDES

        /// <summary>
        /// The caster flies through every affected target one after another and then returns home.
        /// Each target's effects land as the caster arrives there.
        /// </summary>
        public override void Play()
        {
            mAbilityAnimLength  = GetAnimationLength(MainAnimationName);
            mAllHitVfx          = new List<GameObject>();

            // Get the AoE node of the opposing faction.
            var aoe = (CurrentMinifig.IsPlayerTeam)
                ? ActionPhaseManager.Instance.GetAOENode(TeamId.Enemy)
                : ActionPhaseManager.Instance.GetAOENode(TeamId.Player);

            var gameTasks = new List<GameTask>();

            // Since Mr. Chicken only has one animation (main anim) we can use some simple math to determine how long
            // It takes to move to the center then to the the final position.
            var abilityTimeSec     = ((mAbilityAnimLength / ActionPhaseManager.Instance.BattleSpeed) * 0.001f);
            var tasks = new List<GameTask>();

            // Cache his position so we can return.
            var currentPosition = CurrentMinifig.mOriginalWorldTransform.Translation;

            // Find the travel time between each target.
            var dist = abilityTimeSec / (Report.Effects.Count + 2);

            tasks.Add(new MoveToTargetAndAnimateMinifigTask(CurrentMinifig.GameObject, Vector3.Zero, "battle_attack_in"));
            tasks.Add(new GenericGameTask(() => { 
                CurrentMinifig.PlayAnimationInterruptible(MainAnimationName);
                // This flag is set here, not when Play starts, so OnDestroy only sends the stop
                // sound once the loop has really begun.
                loopingSFX = true;
            }));

            var isFirst = true;
            // Fly to each target then to the final destination.
            foreach (var pair in Report.Effects)
            {
                var effectManager = (pair.Key as MinifigAPControllerFrontEnd);
                // Only the first leg eases in. Every later leg, and the trip home, eases out.
                if(isFirst)
                    tasks.Add(new MoveToTargetTask(CurrentMinifig.GameObject, effectManager.mOriginalWorldTransform.Translation, dist, ExpEaseIn));
                else 
                    tasks.Add(new MoveToTargetTask(CurrentMinifig.GameObject, effectManager.mOriginalWorldTransform.Translation, dist, ExpEaseOut));
                
                isFirst = false;
                // The pair is captured per iteration, so each task hits its own target.
                tasks.Add(new GenericGameTask(() => TakeEffectsSingle(pair)));
            }
            tasks.Add(new MoveToTargetTask(CurrentMinifig.GameObject, currentPosition, dist, ExpEaseOut));

            tasks.Add(new GenericGameTask(() => CurrentMinifig.PlayAnimation(kAbilityOutAnimation, false)));

            tasks.Add(new GenericGameTask(() => OnComplete()));

            GameTaskUtils.RunInSequence(tasks);
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            GameSoundManager.Instance.PlaySound(kSoundEndLabel);
            loopingSFX = false;

            // Destroy all hit VFX.
            mAllHitVfx.ForEach(obj => obj.Destroy());

            // This is invoked without a null check, so a subscriber must be attached before the
            // sequence ends.
            OnSequenceComplete.Invoke(Report.User);
        }

        /// <summary>
        /// If the component is destroyed mid-flight, OnComplete never runs. This sends the stop
        /// label so the loop does not keep playing.
        /// </summary>
        protected override void OnDestroy()
        {
            if (loopingSFX)
                GameSoundManager.Instance.PlaySound(kSoundEndLabel);
        }

        #endregion

        #region METHODS

        private float GetAnimationLength(string name)
        {
            var anim        = CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>();
            var animIndex   = anim.GetClipIndex(name);

            // This also stores the length in the field, in addition to returning it.
            return mAbilityAnimLength = anim.GetClipLength(animIndex);
        }
        
        /// <summary>
        /// Delayed apply effects.
        /// </summary>
        /// <param name="mf"></param>
        private void TakeEffectsSingle(KeyValuePair<MinifigAPController, AbilityEffectReport> mf)
        {
            var receiver = mf.Key;
            receiver.TakeEffects(mf.Value);

            // Create our VFX.
            var asset = TemplateUtils.CreateObject(receiver.GameObject, HitVFX);
                asset.RenderLayers = "7001";

            asset.GetOrAddComponent<VFXSelfDestroyComponent>();
        }

        #region Curve Tween Functions

        private float QuadraticEaseIn(float t) { return t * t * t * t; }

        private float QuadraticEaseOut(float t) { return t * ( 2 - t ); }

        private float QuadraticEaseInOut(float t)
        { 
            // With t = 0.25 this gives 0.125, and with t = 0.75 it gives 0.875.
            return (t *= 2) < 1 ? 0.5f * t * t : -0.5f * ( --t * ( t - 2 ) - 1 ); 
        }

        private float QuadraticSigmoid(float t) 
        { 
            return 1 / ( 1 + GameMath.Pow( 2.7182817f, -t * 5 ) ); 
        }

        private float ExpEaseIn(float t)
        {
            return exponentialEasing( t, 0.75f );
        }

        private float ExpEaseOut(float t)
        {
            return exponentialEasing( t, 0.22f );
        }

        private float ExpSeat(float t)
        {
            return doubleExponentialSeat( t, 0.5f );
        }

        /// <summary>
        /// This is an S-curve that passes through 0.5 at x = 0.5. Here a is clamped to 0..1.
        /// </summary>
        private float doubleExponentialSeat( float x, float a )
        {
            a = GameMath.Clamp01( a );
            float y = 0;

            if ( x <= 0.5 )
            {
                y = GameMath.Pow( 2f * x, 1f - a ) / 2f;
            }
            else
            {
                y = 1 - GameMath.Pow( 2 * ( 1 - x ), 1 - a ) / 2;
            }
            return y;
        }

        /// <summary>
        /// When a &lt; 0.5, x is raised to 2a. Otherwise x is raised to 1/(1-2(a-0.5)). With a =
        /// 0.75 the exponent is 2, giving an ease-in. With a = 0.22 the exponent is 0.44, giving an
        /// ease-out. At a = 1 the exponent divides by zero.
        /// </summary>
        private float exponentialEasing( float x, float a )
        {
            a = GameMath.Clamp01( a );

            if ( a < 0.5f )
            {
                a = 2 * a;
                var y = GameMath.Pow( x, a );
                return y;
            }
            else
            {
                a = 2 * ( a - 0.5f );
                var y = GameMath.Pow( x, 1 / ( 1f - a ) );
                return y;
            }
        }

        #endregion

        #endregion
    }
}
