using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Handles conditions for unlocking a new campaign for the player
    /// </summary>
    [Component("Campaign/CampaignLockController")]
    public class CampaignLockController : GameComponent
    {
        [List(false, true, true)]
        public List<CampaignLock> Locks { get; set; }

        public CampaignLockController() : base()
        {

        }

        /// <summary>
        /// Check if the all the conditions for unlcok have been meant.
        /// </summary>
        public bool CheckRemainingLocks()
        {
            // All locks must pass; an empty list counts as unlocked.
            var remainingLocks = Locks.Where(l => !l.CheckRequirement()).ToList();
            return remainingLocks.Count == 0;
        }

        /// <summary>
        /// Get a list of descriptions for the conditions to unlock this campaign.
        /// </summary>
        public string GetAllLocksDescription()
        {
            // Descriptions are joined one per line; no locks gives an empty string.
            string allLocksDescription = Locks.Count == 0 ? string.Empty : Locks[0].GetDescription();
            for (int i = 1; i < Locks.Count; i++)
            {
                allLocksDescription += "\n" + Locks[i].GetDescription();
            }

            return allLocksDescription;
        }

        /// <summary>
        /// Sets the required player level, adding a player level lock if there is none
        /// </summary>
        public void AddOrOverridePlayerLock(int level)
        {
            // Only the first player level lock is changed; any others keep their levels.
            foreach (var campaignLock in Locks)
            {
                if (campaignLock is PlayerLevelRequirement)
                {
                    var playerLevelRequirement = campaignLock as PlayerLevelRequirement;
                    playerLevelRequirement.RequiredPlayerLevel = level;
                    return;
                }
            }

            Locks.Add(new PlayerLevelRequirement() { RequiredPlayerLevel = level });
        }
    }
}
