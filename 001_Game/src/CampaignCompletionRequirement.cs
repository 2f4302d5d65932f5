using System;
using System.ComponentModel;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// A campaign lock on using the completion of a certain chapter of a campaign as the progression lock.
    /// </summary>
    public sealed class CampaignCompletionRequirement : CampaignLock
    {
        /// <summary>
        /// The id of the campaign which is the source of unlock for the required campaign gets unlocked
        /// </summary>
        public string CampaignId { get; set; }

        /// <summary>
        /// The index of the chapter that must be reached. Setting to -1 will require the entire campaign to be completed.
        /// </summary>
        [Description("The index of the chapter that must be reached. Setting to -1 will require the entire campaign to be completed.")]
        public int ChapterIndex { get; set; }

        /// <summary>
        /// The Index of the battle that must be reached. Leaving it empty will require the entire chapter index to be completed.
        /// </summary>
        [Description("The Index of the battle that must be reached. Leaving it empty will require the entire chapter index to be completed.")]
        [FileName("Template Path", "*.tx")]
        public string BattleTemplate { get; set; }

        /// <summary>
        /// Checks if the required battle of the campaign has been completed.
        /// </summary>
        public override bool CheckRequirement()
        {
            Campaign campaign = CampaignManagerComponent.Instance.Campaigns.Find(c => c.CampaignId == CampaignId);
            if (campaign != null)
            {
                // -1 (any negative) means the last chapter.
                int chapterIndex = ChapterIndex >= 0 ? ChapterIndex : campaign.Chapters.Count - 1;
                var chapter = campaign.Chapters[chapterIndex];

                // An empty battle template, or one not in the chapter, falls back to the chapter's
                // last battle.
                var battleTemplate = BattleTemplate.Any() && campaign.Chapters[chapterIndex].BattleDefTemplates.Contains(BattleTemplate) ? BattleTemplate : campaign.Chapters[chapterIndex].BattleDefTemplates.Last();

                LogUtils.Assert(chapter != null && battleTemplate.Any(), $"No battle definition found in Campaign {CampaignId} at chapter index: {chapterIndex} battle: {battleTemplate}");

                // Completion is looked up by chapter index, so the chapter must have progress data
                // recorded.
                ChapterCompletionData chapterCompletionData = PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(campaign.CampaignId, chapterIndex);

                // Missing progress data counts as not complete.
                if (chapterCompletionData != null && chapterCompletionData.IsBattleComplete(battleTemplate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the localized description of the requirement.
        /// </summary>
        public override string GetDescription()
        {

            Campaign campaign = CampaignManagerComponent.Instance.Campaigns.Find(c => c.CampaignId == CampaignId);
            if (campaign == null)
            {
                LogUtils.Assert(false, "Failed to Get Lock description");
                return "";
            }
            else if (BattleTemplate != string.Empty)
            {
                // Chapter and battle numbers are shown starting from 1; a battle not in the
                // chapter shows as 0.
                int chapterIndex = ChapterIndex >= 0 ? ChapterIndex : campaign.Chapters.Count - 1;
                int battleIndex = campaign.Chapters[chapterIndex].BattleDefTemplates.IndexOf(BattleTemplate);
                return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_CAMPAIGN_BATTLE, campaign.CampaignNameLocKey, chapterIndex + 1, battleIndex + 1);
            }
            else if (ChapterIndex >= 0)
            {
                return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_CAMPAIGN_CHAPTER, campaign.CampaignNameLocKey, ChapterIndex + 1);
            }
            else
            {
                return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_CAMPAIGN_FULL, campaign.CampaignNameLocKey);
            }
        }
    }
}
