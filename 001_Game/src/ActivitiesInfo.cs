/*
 * Defines timed activities built on achievements, and a daily free-energy activity whose lock
 * state follows a profile timer. ActivityInfo adds an end time, level bounds and a tutorial flag,
 * and reads lock state from its own locked field. DailyEnergyActivityInfo picks its timer keys
 * once, at construction, from its rewards. On each Locked read it then looks up the expiration
 * timer in the player profile.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class ActivityInfo : AchievementInfo
	{
		public DateTime endTimestamp;
		public string targetMinifigStoreId;
		/// <summary>
		/// Hides the base field of the same name, so code holding an AchievementInfo reference
		/// reads the base copy; the constructor sets both to empty.
		/// </summary>
		public string unlockCondition;
		public int minimumPlayerLevel;
		public int removeAtLevel;
		public bool tutorial = false;
		public bool locked;

        /// <summary>
        /// Only the getter is overridden: assigning Locked still runs the inherited setter, whose
        /// value this getter ignores, so lock state must be set through locked.
        /// </summary>
        public override bool Locked
        {
            get
            {
                return locked;
            }
        }

		public ActivityInfo(int id, ActivityType type, ActivitySubType subtype, int value, ActivityState state, string title, string description, List<Reward> rewards, bool tutorial, DateTime timestamp)
			: base(id, type, subtype, value, state, title, description, string.Empty, rewards)
		{
			this.endTimestamp = timestamp;
			this.tutorial = tutorial;
			this.unlockCondition = string.Empty;
			this.removeAtLevel = 9000;
			this.locked = false;
		}
        
    }

	public class DailyEnergyActivityInfo : ActivityInfo
	{
		public string TimerExpirationKey { get; private set; } = "FreeEnergyExpiration";
		public string TimerKey { get; private set; } = "FreeEnergy";
		
		public override bool Locked
        {
            get
            {
				// The timer is looked up on every read, even when locked is already true.
				TimeChecker energyTimer = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(TimerExpirationKey);
				
                if (!locked)
				{
					// When not force-locked, the activity is locked only if the timer exists and
					// is not running; a missing timer gives null, null == false is false, and the
					// activity reads as unlocked.
					return energyTimer?.IsRunning() == false;
				}
				return true;
            }
        }

		/// <summary>
		/// If any reward's StoreID contains "BinEnergy", both keys switch to the bin variants;
		/// otherwise the initializer defaults stay.
		/// </summary>
		public DailyEnergyActivityInfo(int id, ActivityType type, ActivitySubType subtype, int value, ActivityState state, string title, string description, List<Reward> rewards, bool tutorial, DateTime timestamp)
			: base(id, type, subtype, value, state, title, description, rewards, tutorial, timestamp)
		{
			// Hacky, but for now, Energy from Bin so just check strings
			if (rewards.Where(r => r.StoreID.Contains("BinEnergy")).Count() > 0)
			{
				this.TimerExpirationKey = "FreeBinEnergyExpiration";
				this.TimerKey = "FreeBinEnergy";
			}
		}
	}
}
