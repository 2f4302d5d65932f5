using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using Common;
using Game;
using Game.Components.Notifications;
using Ixtarex.Templates;
using Ixtarex.Util;


namespace Game
{
    /// <summary>
    /// Not opted in, so all public properties, including the dictionaries, are saved.
    /// </summary>
    public class CampaignProfileData
    {
        /// <summary>
        /// [Campaign string identifier, (Campaign token, chapter completion data)
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Dictionary<string, List<ChapterCompletionData>> CampaignProgressionData { get; set; } 
            = new Dictionary<string, List<ChapterCompletionData>>();

        /// <summary>
        /// Used to track how many times a player has completed a battle each day
        /// </summary>
        public Dictionary<string, int> DailyCompletions { get; set; } 
            = new Dictionary<string, int>();

        [JsonProperty("SharedMinifigsUsed")]
        public int SharedMinifigsUsed { get; set; } = 0;

        [JsonProperty("SharedMinifigIds")]
        public Dictionary<string, List<string>> SharedMinifigIds { get; set; }
            = new Dictionary<string, List<string>>();

        /// <summary>
        /// Mode string -> minifig id list
        /// </summary>
        public Dictionary<string, List<string>> RecentTeams { get; set; } 
            = new Dictionary<string, List<string>>();

        /// <summary>
        /// Mode string -> block character set type
        /// </summary>
        public Dictionary<string, string> RecentSets { get; set; } 
            = new Dictionary<string, string>();

        /// <summary>
        /// Event that fires whenever the daily or node completion counts are modified
        /// </summary>
        public event Action OnDailyCompletionsModified;

        /// <summary>
        /// Check each available campaign against its unlock requirements and unlock if requirements are met
        /// </summary>
        public void CheckAllCampaignUnlockRequirements()
        {
            IEnumerable<Campaign> allCampaigns = Ixtarex.Engine.GameApplication.Instance.World.EnumerateActiveComponents<Campaign>();

            foreach(Campaign campaign in allCampaigns)
            {
                // A campaign present in the progression data counts as unlocked, so this only
                // considers locked ones.
                if(!CampaignProgressionData.ContainsKey(campaign.CampaignId))
                {
                    var locks = campaign.GetLocks();
                    // A campaign with no locks unlocks straight away.
                    if(locks == null || locks.CheckRemainingLocks())
                    {
                        LogUtils.Info("Unlocking campaign "+campaign.CampaignId);
                        UnlockCampaign(campaign);


                        // The server call is not awaited; failures do not stop the local unlock.
                        Ixtarex.Util.MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendUnlockCampaign(campaign, (int)PlayerProfile.Instance.InventoryData.ItemCount(campaign.EnergyUsed)));
                    }
                }
            }
        }

        /// <summary>
        /// Unlocks a campaign, and the first chapter in the campaign as well
        /// </summary>
        /// <param name="campaign"></param>
        public bool UnlockCampaign(Campaign campaign)
        {
            LogUtils.Assert(campaign != null, "Provided campaign component was null while trying to UnlockCampaign");

            // Returns false for an already unlocked campaign so a second unlock adds no duplicate
            // key.
            if (campaign == null || CampaignProgressionData.ContainsKey(campaign.CampaignId))
            {
                return false;
            }

            // making sure the player has the energy type to play the campaign
            if (!PlayerProfile.Instance.InventoryData.Items.ContainsKey(campaign.EnergyUsed))
            {
                // Grants 9999 of the energy type only when the player has none of that type yet.
                PlayerProfile.Instance.InventoryData.AddEnergy(9999, campaign.EnergyUsed, false);
            }

            // An empty chapter list means unlocked but not viewed; see HasCampaignBeenViewed.
            CampaignProgressionData.Add(campaign.CampaignId, new List<ChapterCompletionData>());

            // Only non-event campaigns raise the unlock notification.
            if (campaign.EventType == ActionPhaseModeComponent.CampaignEventType.None)
                AddCampaignUnlockNotification(campaign);

            AchievementManager.Instance.UnlockDailies(campaign.CampaignId);

            return true;
        }

        private void AddCampaignUnlockNotification( Campaign campaign )
        {
            // A campaign with no locks gets no notification, since it was never locked.
            if ( campaign.GetLocks()?.Locks.Any() == true )
            {
                var campaignId = campaign.CampaignId;

                var notifications
                    = NotificationManager.Instance.Get<CloneableList<ItemIdNotificationData>>( NotificationType.CampaignUnlock )
                        ?? new CloneableList<ItemIdNotificationData>();

                // Skips the add if this campaign is already listed, so notifications stay unique
                // per id.
                if ( !notifications.Exists( n => n.ID == campaignId ) )
                {
                    var notification = new ItemIdNotificationData { ID = campaignId, State = NotificationState.New };
                    notifications.Add( notification );
                }

                NotificationManager.Instance.Set( NotificationType.CampaignUnlock, notifications );
            }
        }

        /// <summary>
        /// Returns the chapter completion data based on campaign id and chapter index. Returns null if unable to find this data
        /// </summary>
        /// <param name="campaignId">The id of the campaign which the chapter is connected to. </param>
        /// <param name="chapterIndex">The index of the chapter in the send campaign.</param>
        /// <returns></returns>
        public ChapterCompletionData GetChapterCompletionData(string campaignId, int chapterIndex)
        {
            List<ChapterCompletionData> chapterCompletionList = null;
            CampaignProgressionData.TryGetValue(campaignId, out chapterCompletionList);

            if (chapterCompletionList != null)
            {
                // Negative indexes are not checked and would throw here.
                if (chapterIndex < chapterCompletionList.Count)
                {
                    return chapterCompletionList[chapterIndex];
                }    
            }

            return null;
        }

        /// <summary>
        /// Determines if all chapter content has been completed (only normal, no heroics)
        /// </summary>
        /// <param name="campaign">The campaign which the chapter is connected to. </param>
        /// <param name="chapterIndex">The index of the chapter in the send campaign.</param>
        /// <returns></returns>
        public bool IsChapterComplete(Campaign campaign, int chapterIndex)
        {
            ChapterCompletionData chCompletion = GetChapterCompletionData(campaign.CampaignId, chapterIndex);

            if (chCompletion != null)
            {
                // Assumes the chapter index is valid for campaign.Chapters once completion data
                // exists.
                CampaignChapter theChapter = campaign.Chapters[chapterIndex];
                // Complete when the count of starred normal battles equals the chapter's normal
                // total and no normal entry has zero stars; entries with "_H_" in the key are
                // heroic and ignored.
                if(theChapter.NumNormalBattles == chCompletion.CompletedNormalBattles &&
                   chCompletion.CompletedBattleData.Where(b => !(b.Key.Contains("_H_")) && b.Value.StarRating == 0).Count() == 0)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Completes a single battle within a campain, and adds the chapter index to the profile data if first time completing a chapter
        /// </summary>
        public void CompleteBattle(Campaign campaign, int chapterIndex, string battleTemplatePath, int starRating)
        {
            // A campaign missing from the data gets a new list that is not put in the dictionary,
            // so progress for it is never stored.
            var completeChapterList = CampaignProgressionData.ContainsKey(campaign.CampaignId) ? CampaignProgressionData[campaign.CampaignId] : new List<ChapterCompletionData>();

            // An index past the list end makes a new chapter, which is appended at the end of this
            // method.
            ChapterCompletionData chapter = chapterIndex < completeChapterList.Count ? completeChapterList[chapterIndex] : new ChapterCompletionData();

            CampaignNodeData completedCampaignNodeData;
            chapter.CompletedBattleData.TryGetValue(battleTemplatePath, out completedCampaignNodeData);
            
            if (completedCampaignNodeData != null)
            {
                // A lower-star replay changes nothing, not even the completion count.
                if (completedCampaignNodeData.StarRating <= starRating)
                {
                    // Update data
                    completedCampaignNodeData.StarRating = starRating;
                    // A replay at equal or better rating also counts as a daily play.
                    completedCampaignNodeData.DailyCompletions++;
                    chapter.CompletedBattleData[battleTemplatePath] = completedCampaignNodeData;

                    if(starRating == 3)
                    {
                        CheckIfChapterPerfected(campaign, chapter, chapterIndex);
                        chapter.RecentPerfectedBattles.Add(battleTemplatePath);
                    }
                }
            }
            else // First time DailyCompletion of this battle
            {
                chapter.CompletedBattleData.Add(battleTemplatePath, new CampaignNodeData() { StarRating = starRating, DailyCompletions = 1 });

                // check if all heroic nodes complete
                if (battleTemplatePath.Contains("_H_"))
                {
                    var currentHeroicNodes = chapter.CompletedBattleData.Where(b => b.Key.Contains("_H_"));

                    // Once the completed heroic entries reach the chapter's heroic template count,
                    // the chapter's hard-node achievement updates with a one-based chapter number.
                    if (currentHeroicNodes.Count() >= campaign.Chapters[chapterIndex].BattleDefTemplates.Where(b => b.Contains("_H_")).Count())
                    {
                        var campaignFilter = new List<string> { campaign.CampaignId };
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteAllChapterHardNodes, chapterIndex + 1,campaignFilter);
                    }
                }

                // Runs after the new entry is added, so the perfect check counts this battle.
                if(starRating == 3)
                {
                    CheckIfChapterPerfected(campaign, chapter, chapterIndex);
                    chapter.RecentPerfectedBattles.Add(battleTemplatePath);
                }

                // Unlock the next chapter if it's just the first DailyCompletion of a battle and the last chapter in the campaign
                if (battleTemplatePath == campaign.Chapters[chapterIndex].LastNormalBattle && chapterIndex == completeChapterList.Count - 1 
                && completeChapterList.Count < campaign.Chapters.Count && (campaign.Chapters.Count > chapterIndex + 1 && campaign.Chapters[chapterIndex + 1].CheckRemainingLocks()))
                {
                    LogUtils.Warning(string.Format("First completion of battle {0} and now unlocked chapter {1}", battleTemplatePath, chapterIndex + 2));
                    completeChapterList.Add(new ChapterCompletionData());
                }
                else
                {
                    LogUtils.Error("First completion of battle " + battleTemplatePath + ". NOT unlocked next chapter.");
                    LogUtils.Warning( string.Format( "Completed normal battles {0}/{1}", chapter.CompletedNormalBattles, campaign.Chapters[chapterIndex].NumNormalBattles ) );
                    LogUtils.Warning( string.Format( "ChapterIndex {0} v. progression count {1}", chapterIndex, completeChapterList.Count ) );
                    LogUtils.Warning( string.Format( "Progress count {0} v. Total chapters {1}", completeChapterList.Count, campaign.Chapters.Count ) );
                }
            }

            // Counted per campaign for every completion, including replays that lowered nothing.
            IncrementDailyCompletions(campaign.CampaignId);

            // Adds the chapter completion data to the profile if the chapter was not already inside
            if (!(chapterIndex < completeChapterList.Count))
            {
                LogUtils.Warning(string.Format("Adding chapter index {0} to progress.", chapterIndex));
                completeChapterList.Add(chapter);
            }

            // Don't hit the server, just set the values locally
            ProfileStatisticsData statData = PlayerProfile.Instance.ProfileStatistics;
            // Event campaigns are not counted here; other non-None types count as event wins.
            if (campaign.EventType == ActionPhaseModeComponent.CampaignEventType.None)
            {
                statData.IncrementNormalBattlesWon();
            }
            else if(campaign.EventType != ActionPhaseModeComponent.CampaignEventType.Event)
            {
                statData.IncrementEventBattlesWon();
            }
        }

        public void CheckIfChapterPerfected(Campaign campaign, ChapterCompletionData chapter, int chapterIndex)
        {
            // Perfected only when every battle template has an entry and all entries have three
            // stars; play-only entries with zero stars block it.
            if(chapter.CompletedBattleData.Count == campaign.Chapters[chapterIndex].BattleDefTemplates.Count)
                if(chapter.CompletedBattleData.Where(b => b.Value.StarRating < 3).Count() == 0)
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.PerfectedCampaignChapter, chapterIndex + 1, new List<string> { campaign.CampaignId });
        }

        /// <summary>
        /// Increments the amount of times a player has completed a battle in the specified campaign
        /// </summary>
        /// <param name="campaignId">The campaign completed in</param>
        public void IncrementDailyCompletions(string campaignId)
        {
            if(DailyCompletions.ContainsKey(campaignId))
            {
                // Adds a new key at 1 on first completion, so entries exist only for played
                // campaigns.
                DailyCompletions[campaignId]++;
            }
            else
            {
                DailyCompletions.Add(campaignId, 1);
            }

            OnDailyCompletionsModified?.Invoke();
        }

        /// <summary>
        /// Resets the daily completion counts of all campaigns
        /// </summary>
        public void ResetDailyCompletions()
        {
            DailyCompletions.Clear();

            OnDailyCompletionsModified?.Invoke();
        }

        /// <summary>
        /// Sets the recent team for a given mode that appears when the player goes to choose a team.
        /// </summary>
        /// <param name="mode">The mode the team was built in.</param>
        public void SetRecentTeam(string mode, List<string> minifigs, string set)
        {
            // Stores the caller's list itself, not a copy.
            RecentTeams[mode] = minifigs;
            RecentSets[mode] = set;
        }

        /// <summary>
        /// Resets the play counts for all nodes without needing verification.
        /// </summary>
        public void ResetAllNodeCompletionCounts()
        {
            foreach(var chapters in CampaignProgressionData)
            {
                foreach (ChapterCompletionData chapter in chapters.Value)
                {
                    chapter.ResetNodeCompletions();
                }
            }

            OnDailyCompletionsModified?.Invoke();
        }

        /// <summary>
        /// Resets the play counts for a specific node without needing verification.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="definition"></param>
        /// <param name="chapterIndex"></param>
        public void ResetSpecificNodeCompletions(string campaignId, BattleDefinition definition, int chapterIndex)
        {
            var chapters = GetChapterCompletionData(campaignId, chapterIndex);

            CampaignNodeData campaignNode = null;
            // A missing chapter leaves campaignNode null, which is then reported as an error.
            chapters?.CompletedBattleData.TryGetValue(definition.TemplatePath, out campaignNode);

            if(campaignNode == null)
                LogUtils.Error("Unable to reset node completions for node: " + definition.TemplatePath);
            else
            {
                campaignNode.DailyCompletions = 0;
                OnDailyCompletionsModified?.Invoke();
            }
        }

        /// <summary>
        /// Sets campaign to viewed when the player has opened the campaign but not played it.
        /// </summary>
        public void SetCampaignToViewed(Campaign campaign)
        {
            string cId = campaign.CampaignId;

            if( CampaignProgressionData.ContainsKey(cId))
            {
                // Adding the first empty chapter marks the campaign viewed; this runs once, since
                // later calls find a non-empty list.
                if (CampaignProgressionData[cId].Count == 0)
                {
                    CampaignProgressionData[cId].Add(new ChapterCompletionData());

                    // Used to disable the new event and campaign panels once the player has opened them.
                    TorNetServerManager.Instance.SendViewedCampaign(campaign);

                    // Also checks the notification
                    GameDatabase.Instance.OnCampaignEventViewed?.Invoke();
                }
            }
        }

        public bool HasCampaignBeenViewed(string campaignId)
        {
            if (!CampaignProgressionData.ContainsKey(campaignId))
                return false;

            // Any chapter entry, even an empty one added on viewing, counts as viewed.
            return CampaignProgressionData[campaignId].Count > 0;
        }

        public JObject Serialize()
        {
            return JObject.FromObject(this);
        }

        public static CampaignProfileData Deserialize(JObject data)
        {
            var campaignData
                = (data != null) ? data.ToObject<CampaignProfileData>() : new CampaignProfileData();

            return campaignData;
        }
    }

    /// <summary>
    /// Individual data points such as "completed campaign x chapter x, with these battle completions and star ratings.
    /// When a battle is completed for the first time, if it is the last DailyCompletions battle in the chapter,
    /// the next chapter SHOULD unlock
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChapterCompletionData
    {
        /// <summary>
        /// Saved under "CompletedBattles"; the key is the battle template path, with "_H_" marking
        /// heroic battles.
        /// </summary>
        [JsonProperty("CompletedBattles")]
        public Dictionary<string, CampaignNodeData> CompletedBattleData { get; set; } = new Dictionary<string, CampaignNodeData>();

        /// <summary>
        /// No JsonProperty, so under opt-in serialization this list is not saved.
        /// </summary>
        public List<string> RecentPerfectedBattles { get; set; } = new List<string>();


        /// <summary>
        /// Checks the template name to determine if a battle was completed in normal mode only(not heroics)
        /// </summary>
        public int CompletedNormalBattles
        {
            get
            {
                // Battles played but never won have zero stars and are left out of the count.
                return CompletedBattleData.Where(b => !(b.Key.Contains("_H_")) && b.Value.StarRating > 0).ToList().Count;
            }
        }

        public bool IsBattleComplete( string templatePath )
        {
            return CompletedBattleData.ContainsKey(templatePath) && CompletedBattleData[templatePath].StarRating > 0;
        }

        /// <summary>
        /// Clears the play counts of all nodes
        /// </summary>
        public void ResetNodeCompletions()
        {
            foreach (KeyValuePair<string, CampaignNodeData> kvp in CompletedBattleData)
            {
                kvp.Value.DailyCompletions = 0;
            }
        }

        /// <summary>
        /// Increment the battle's count of the times it was played.
        /// </summary>
        /// <param name="battleTemplatePath"></param>
        public void IncrementPlayCount(string battleTemplatePath)
        {
            CampaignNodeData campaignNode;
            CompletedBattleData.TryGetValue(battleTemplatePath, out campaignNode);

            if (campaignNode != null)
            {
                campaignNode.DailyCompletions++;
                // Increments only the play count; the star rating stays as it is.
                CompletedBattleData[battleTemplatePath] = campaignNode;
            }
            else // First time DailyCompletion of this battle
            {
                // A play-only entry has zero stars, so it does not count as completed.
                CompletedBattleData.Add(battleTemplatePath, new CampaignNodeData() { DailyCompletions = 1, StarRating = 0 } ) ;
            }
        }
    }


    /// <summary>
    /// Public fields are saved by their own names.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class CampaignNodeData
    {
        public int StarRating = 0;
        public int DailyCompletions = 0;
    }
}
