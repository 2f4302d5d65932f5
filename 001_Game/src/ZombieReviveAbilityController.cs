/*
 * A revive ability with two passes kept apart by appliedTokens. The first Play, or any Play while
 * MainAnimationName is empty, applies effects and completes. A later Play with an animation
 * applies effects, then waits for the minifig's revive event to play that animation once before
 * completing.
 */
using Common;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    [Component("Minifig/Ability/ZombieReviveAbilityController", false)]
    public class ZombieReviveAbilityController : StationaryAbilityController
    {
        private bool appliedTokens = false;

        public override void Play()
        {
            var sequence = new List<GameTask>();
            sequence.Add(new GenericGameTask(() => TakeEffects("")));
            if (!string.IsNullOrEmpty(MainAnimationName) && appliedTokens)
            {
                // The handler unsubscribes itself on its first call, so a single revive triggers
                // the animation.
                sequence.Add(new GenericGameTask(() => CurrentMinifig.OnMinifigRevived += CurrentMinifig_OnMinifigRevived));
            }
            else
            {
                appliedTokens = true;
                sequence.Add(new GenericGameTask(() => OnComplete()));
            }
            GameTaskUtils.RunInSequence(sequence);
        }

        private void CurrentMinifig_OnMinifigRevived(object sender, MinifigAPController controller)
        {
            CurrentMinifig.OnMinifigRevived -= CurrentMinifig_OnMinifigRevived;
            var sequence = new List<GameTask>();
            sequence.Add(new AnimateMinifigTask(CurrentMinifig.GameObject, MainAnimationName,1,false));
            sequence.Add(new GenericGameTask(() => OnComplete()));
            GameTaskUtils.RunInSequence(sequence);
        }
    }
}
