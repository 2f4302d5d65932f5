/*
 * Reports whether a named battle in a campaign chapter is complete in the player's campaign
 * profile. Blank ids or missing chapter data count as not met.
 */
using System;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public class TutorialBattleVictoryCondition
    {
        public string CampaignId { get; set; }
        public int ChapterIndex { get; set; }

        [FileName("Template", "*.tx")]
        public string RequiredBattleCompleted { get; set; }

        public bool ConditionMet()
        {
            if (String.IsNullOrWhiteSpace(CampaignId) || String.IsNullOrWhiteSpace(RequiredBattleCompleted))
                return false;

            CampaignProfileData profile = PlayerProfile.Instance.CampaignProfileData;
            // Queried with ChapterIndex - 1, so a ChapterIndex of 1 reads chapter index 0.
            ChapterCompletionData cmpData = profile.GetChapterCompletionData(CampaignId, ChapterIndex - 1);
            if (cmpData == null)
            {
                return false;
            }

            return cmpData.IsBattleComplete(RequiredBattleCompleted);
        }
    }
}
