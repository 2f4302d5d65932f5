using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [Component("Action Phase/Data/Campaign", false)]
    public class Campaign : ActionPhaseModeComponent
    {
        private string energyUsed = "";
        //.RCamp, .RNode, .RShip, .REqup, .RConn, .REnrg, .RLabr
        //(RewardCampaign, RewardNode, RewardShip, RewardEquipment, RewardEquipmentTokens, RewardEnergy, RewardLabor)
        public string RewardIconStoreId { get; set; } = "";

        // Localized campaign name
        public string CampaignNameLocKey { get; set; }

        // Menu image for the campaign
        [FileName("Image Path", "*.*")]
        public string MenuImage { get; set; }

        // Descriptive text for the campaign
        public string DescriptionLoc { get; set; }

        // List of this campaign's chapters.
        public List<CampaignChapter> Chapters { get; set; }

        //Logical value to determine if quest is running based on day of week and current day
        public virtual bool IsActive { get { return true; } }

        /// <summary>
        /// A blank or whitespace value falls back to "Energy".
        /// </summary>
        public string EnergyUsed { get { if (string.IsNullOrWhiteSpace(energyUsed)) { return "Energy"; } else return energyUsed; } set { energyUsed = value; } }

        public int SecondsToReplay { get; set; }

        public TRACKING_CAMPAIGN_NAME TrackingId { get; set; }

        protected override void OnCreate()
        {
            // We set the campaign Id in the OnCreate function of the component
            // as we need this to be consistent everywhere and the user can change
            // the template names after the fact.
            mCampaignId = GameObject.Name;
        }

        // Component data members, unique to this campaign.
        private string mCampaignId;

        /// <summary>
        /// Key in the game database used to uniquely identify this campaign.
        /// </summary>
        public string CampaignId
        {
            get { return mCampaignId; }
        }

        /// <summary>
        /// Key in the game database used to get easier access to the current chapter of this campaign.
        /// This can be useful in cases where we do not have the index of the selected chapter.
        /// </summary>
        public CampaignChapter CurrentChapter
        {
            // Throws if Chapters has fewer entries than UnlockedChapterCount.
            get { return Chapters[UnlockedChapterCount - 1]; }
        }

        /// <summary>
        /// Current chapter index of the campaign that the player is on, based on the player's
        /// campaign progression data.
        /// </summary>
        public int CurrentChapterIndex
        {
            get { return UnlockedChapterCount - 1; }
        }

        /// <summary>
        /// When a campaign is 1st created, its only chapter shape is unlocked by default. When we
        /// reach the 2nd chapter, this should be unlocked and the 3rd chapter hinted with the lock. 
        /// </summary>
        public int UnlockedChapterCount 
        { 
            // Reading this property can remove entries from the player's saved progression list.
            get 
            {
                PlayerProfile profile = PlayerProfile.Instance;
                // With no progression data, only the first chapter counts as unlocked.
                if (profile.CampaignProgressionData.ContainsKey(CampaignId) && profile.CampaignProgressionData[CampaignId].Count > 0)
                {
                    ChapterCompletionData chapterCompletionData = profile.CampaignProgressionData[CampaignId].Last();
                    // The latest chapter counts as finished only when its last normal battle is
                    // recorded and no non-hard battle ("_H_") has a zero star rating.
                    if (chapterCompletionData.CompletedBattleData.ContainsKey(Chapters[profile.CampaignProgressionData[CampaignId].Count - 1].LastNormalBattle)
                        && chapterCompletionData.CompletedBattleData.Where((b) => { return !b.Key.Contains("_H_") && b.Value.StarRating == 0; }).Count() == 0)
                    {
                        // Caps the count at the number of chapters, so finishing the last chapter
                        // never points past the list.
                        if (profile.CampaignProgressionData[CampaignId].Count >= Chapters.Count)
                            return Chapters.Count;

                        int index = profile.CampaignProgressionData[CampaignId].Count;
                        // With 2 entries of progress and chapter index 2 unlocked, the result is
                        // 3.
                        if(Chapters[index].CheckRemainingLocks())
                            return index + 1;
                    }

                    var profileData = profile.CampaignProgressionData[CampaignId];
                    // If we reach this path, it means we haven't reached the last chapter. So we check locks
                    for (int i = profile.CampaignProgressionData[CampaignId].Count - 1; i >= 0; i--)
                    {
                        // Chapters whose locks are no longer met are dropped from progress;
                        // walking backwards keeps every remaining entry checked against its own chapter.
                        if (!Chapters[i].CheckRemainingLocks())
                        {
                            profileData.RemoveAt(i);
                        }
                    }

                    // Reached both when the latest chapter is unfinished and when the next chapter
                    // is still locked.
                    return profileData.Count > 0 ? profileData.Count : 1;
                }

                return 1;
            }
        }

        public CampaignLockController GetLocks()
        {
            return GameObject.GetComponent<CampaignLockController>();
        }
    }
}
