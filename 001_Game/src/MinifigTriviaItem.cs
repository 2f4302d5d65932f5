/*
 * A trivia entry that unlocks for a minifig once its rank, level, gear level and highest ability
 * rank each meet a threshold.
 */
using System.Linq;
using Common;

namespace Game
{
    public class MinifigTriviaItem : TriviaItem
    {
        public int RequiredGearLevel { get; set; }
        public int RequiredMinifigLevel { get; set; }
        public int RequiredAbilityLevel { get; set; }

        private enum TriviaConditions
        {
            Rank = 0,
            Level,
            Gear,
            Ability
        }

        public bool GetIsUnlockedForMinifig(string mfStoreId)
        {
            var profile = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mfStoreId);
            // Each condition sets one bit, and the entry is unlocked only when IsComplete holds.
            // For a minifig that isn't unlocked, no bit is set.
            BitMask<TriviaConditions> unlockConditions = new BitMask<TriviaConditions>();
            if(profile != null)
            {
                unlockConditions.Set(TriviaConditions.Rank, profile.Growth.Rank >= RequiredRank);
                unlockConditions.Set(TriviaConditions.Level, profile.Growth.Level >= RequiredMinifigLevel);
                unlockConditions.Set(TriviaConditions.Gear, profile.Growth.Gear.Level >= RequiredGearLevel);
                // Only the highest ability rank counts, so one ability at the required level is
                // enough.
                unlockConditions.Set(TriviaConditions.Ability, profile.Growth.AbilityRanks.Max() >= RequiredAbilityLevel);
            }
            return unlockConditions.IsComplete();

        }
    }
}
