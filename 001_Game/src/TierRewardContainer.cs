/*
 * Groups rewards by integer tier, creating a tier's list the first time a reward is added to it.
 */
using System.Collections.Generic;

namespace Game
{
    public class TierRewardContainer
    {
        /// <summary>
        /// Rewards add to the tier's list, so adding the same reward twice stores it twice.
        /// </summary>
        public void SetTierReward(int tier, Reward reward)
        {
            if (!Rewards.ContainsKey(tier))
            {
                Rewards[tier] = new List<Reward>();
                Rewards[tier].Add(reward);
            }
            else
            {
                Rewards[tier].Add(reward);
            }
        }

        public Dictionary<int, List<Reward>> Rewards = new Dictionary<int, List<Reward>>();
    }
}
