/*
 * Plays the drone ability. A build object's clip assembles the drone; the drone then flies up in
 * front of the caster, applies the ability's effects and flies off. Play starts the build clip and
 * a task sequence together. When the clip ends, OnBuildComplete swaps the build object for the
 * drone and records the drone's position. OnComplete puts the drone back at that position before
 * hiding it again.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    /// <summary>
    /// This component can be used to define heal ability ablility of the minifig. (Upgrade gargamella's minion heal)
    /// </summary>
    [Component("Minifig/Custom Ability/ParamedicDroneAbilityController")]
    public class ParamedicDroneAbilityController : ActionPhaseAbilityController
    {
        #region COMPONENT PROPERTIES

        /// <summary>
        /// Reference to object with EmbeddedAnimatorComponent
        /// </summary>
        public GameObject DroneObject { get; set; }

        public GameObject DroneBuildObject { get; set; }

        #endregion

        #region REQUIRED PROPERTIES

        /// <summary>
        /// VFX to play on heal.
        /// </summary>
        [FileName("HealVFX", "*.tx")]
        public string HealVFX { get; set; }

        #endregion

        #region OVERRIDES

        public Vector3 InitialDronePos;

        public override void Play()
        {
            DroneBuildObject.Enabled = true;

            var anim  = DroneBuildObject.GetComponent<EmbeddedAnimatorComponent>();
            anim.Time = 0f;
            // Example: at battle speed 2, the build clip plays at time scale 1.
            anim.TimeScale = 0.5f * ActionPhaseManager.Instance.BattleSpeed;

            ( anim as BaseAnimatorComponent ).EventHandlers += OnBuildComplete;

            // A point 0.4 along the caster's facing direction; this object is then placed 0.35
            // above it.
            var rot = CurrentMinifig.GameObject.WorldTransform.Translation + (CurrentMinifig.GameObject.WorldTransform.Rotation * Vector3.Front).GetNormalized() * 0.4f;
            GameObject.WorldPosition = rot + Vector3.Up * 0.35f;

            var target = Vector3.Up * 0.9f;

            List<GameTask> tasks = new List<GameTask>();
            tasks.Add(new AnimateMinifigTask(CurrentMinifig.GameObject, MainAnimationName, 1f, false));

            // The drone's hover point, 0.9 above that front point.
            var minifigPos = rot + target;

            // Hover up from hero's position.
            tasks.Add(new MoveToTargetTask(DroneObject, minifigPos, 0.25f));
            // Both moves target the hover point, taking 0.25 and then 0.5.
            tasks.Add(new MoveToTargetTask(DroneObject, minifigPos, 0.5f));

            // apply effect after position set
            tasks.Add(new GenericGameTask(() =>
            {
                TakeEffects("");
            }));

            // Exit the scene
            var outPos = new Vector3(-2f, 3f, 0f);
            // The exit point is a fixed position and is not derived from the caster.
            tasks.Add(new MoveToTargetTask(DroneObject, outPos, 0.5f));
            tasks.Add(new GenericGameTask(() => OnComplete()));
            GameTaskUtils.RunInSequence(tasks);
        }


        private void OnBuildComplete(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                var animator = DroneBuildObject.GetComponent<EmbeddedAnimatorComponent>();
                (animator as BaseAnimatorComponent).EventHandlers -= OnBuildComplete;

                DroneBuildObject.Enabled = false;
                DroneObject.Enabled = true;
                // This saved position is where OnComplete puts the drone back after its flight.
                InitialDronePos = DroneObject.WorldPosition;
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            DroneObject.WorldPosition = InitialDronePos;
            DroneObject.Enabled = false;
            OnSequenceComplete.Invoke(Report.User);
        }

        #endregion
    }
}
