/*
 * Keeps a player's achievement progress as a list of claimed ids and a list of in-progress
 * entries, and round-trips both through a Newtonsoft JObject. Progress updates are sent to the
 * server before the local list changes. The getters return the live lists, so a caller's edits
 * change the stored data.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Game.Components.Notifications;


namespace Game
{
    public class AchievementSaveData
    {
        public int ID;
        public int CurrentProgress;

        /// <summary>
        /// Newtonsoft can build this through its only constructor by matching the parameter names
        /// to the "ID" and "CurrentProgress" JSON keys.
        /// </summary>
        public AchievementSaveData(int id, int currentProgress)
        {
            this.ID = id;
            this.CurrentProgress = currentProgress;
        }
    }

    /// <summary>
    /// Opt-in means only the two private lists carrying JsonProperty are written, under "Claimed"
    /// and "InProgress".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AchievementProfileData
    {
        [JsonProperty("Claimed")]
        private List<int> ClaimedAchievements = new List<int>();

        [JsonProperty("InProgress")]
        private List<AchievementSaveData> InProgressAchievements = new List<AchievementSaveData>();

        public void AddClaimedAchievement(int id)
        {
            // Ids are not checked for duplicates, so an id added twice is stored twice.
            ClaimedAchievements.Add(id);
        }

        public void RemoveClaimedAchievement(int id)
        {
            // List.Remove takes out only the first matching id.
            ClaimedAchievements.Remove(id);
        }

        public void RemoveInProgressAchievement(int id)
        {
            // Removes every entry with this id, not just the first.
            InProgressAchievements.RemoveAll(ach => ach.ID == id);
        }

        public void UpdateInProgressAchievement(int id, int currentProgress)
        {
            // The server call runs before the lookup, for new and existing ids alike.
            TorNetServerManager.Instance.SendUpdatedActivityProgress(id, currentProgress);

            var achievement = InProgressAchievements.Find(ach => ach.ID == id);

            if (achievement != null)
            {
                achievement.CurrentProgress = currentProgress;
            }
            else
            {
                InProgressAchievements.Add(new AchievementSaveData(id, currentProgress));
            }
        }

        public List<AchievementSaveData> GetInProgressAchievements()
        {
            return InProgressAchievements;
        }

        public List<int> GetClaimedAchievements()
        {
            return ClaimedAchievements;
        }

        public JObject Serialize()
        {
            return JObject.FromObject(this);
        }

        public static AchievementProfileData Deserialize(JObject data)
        {
            if (data == null)
            {
                return new AchievementProfileData();
            }

            // Keys absent from the JSON leave the field initializers' empty lists in place.
            var achData = data.ToObject<AchievementProfileData>();

            return achData;
        }
    }
}
