/*
 * Holds one achievement's data: id, activity classification, target and current progress, display
 * texts, rewards and a reference to another achievement.
 */
using System.Collections.Generic;

namespace Game
{
	public class AchievementInfo
	{
		public int Id { get; private set; }
		public ActivityType activityType;
		public ActivitySubType activitySubtype;
		public ActivityState activityState;
		public int targetValue;
		public int currValue;

		public string title;
		public string description;
		public string redirectHub;
		public string chaseRequirement;

        /// <summary>
        /// Virtual so subclasses can derive lock state; here it is a plain stored value that starts
        /// unlocked.
        /// </summary>
        public virtual bool Locked { get; set; } = false;

        public string unlockCondition;
		public List<Reward> rewards;
		public AchievementInfo next; 
		
		/// <summary>
		/// The value argument becomes the target, not the progress; currValue, redirectHub,
		/// chaseRequirement and next stay at their defaults.
		/// </summary>
		public AchievementInfo(int id, ActivityType type, ActivitySubType subtype, int value, ActivityState state, string title, string description, string unlockConditions, List<Reward> rewards)
		{
			this.Id = id;
			this.activityType = type;
			this.activitySubtype = subtype;			
			this.targetValue = value;
			this.activityState = state;			
			this.unlockCondition = unlockConditions;			
			this.rewards = rewards;
			this.title = title;
			this.description = description;
		}
	}
}
