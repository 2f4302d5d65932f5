using Ixtarex.Engine;
using Common;
using System.Collections.Generic;
using System;

namespace Game
{
    [Component("Campaign/ChallengeCampaignComponent", false)]
    public class Challenge : Campaign
    {
        public CampaignCapKeys.NodeCapType NodeType { get; set; } = CampaignCapKeys.NodeCapType.Challenge;
        /// <summary>
        /// Day of the week that this Mission is available
        /// Run In Order Enum starts with 0 = Sunday, etc
        /// </summary>
        public List<System.DayOfWeek> DaysRunning { get; set; }

        /// <summary>
        /// Uses the device's local weekday; a null DaysRunning throws here.
        /// </summary>
        public override bool IsActive { get { return DaysRunning.Contains(TimeUtils.GetDayOfWeekToday(DateTimeKind.Local));
        } } // IsActive

        /// <summary>
        /// Constructor for challenge.
        /// </summary>
        public Challenge()
        {
            EventType = CampaignEventType.Challenge;
        } // Challenge

        public bool EventComplete
        {
            get
            {
                var campaign = CampaignManagerComponent.Instance;
                // A missing manager gives null, which does not equal 0, so the event reads as not
                // complete.
                return campaign?.GetChallengeRemainingNodeAttempts(CampaignId, NodeType) == 0;
            }
        }

        /// <summary>
        /// Determine what days of the week this mission is active.
        /// </summary>
        public string GetTextForDaysRunning()
        {
            if (DaysRunning == null || DaysRunning.Count == 0)
            {
                LogUtils.Error("Campaign " + CampaignId + " contains no valid days to run.");
                return string.Empty;
            } // check for bad data

            LocalizationComponent loc = GameApplication.Instance.World.GetLocalization();
            // Days are listed in stored order and joined with ", ", for example "Mon, Wed".
            string result = loc.FormatString(DayOfWeekEx.GetShortLoc(DaysRunning[0]));
            for (int jj = 1; jj < DaysRunning.Count; ++jj)
            {                
                result += loc.FormatString(", {0}", DayOfWeekEx.GetShortLoc(DaysRunning[jj]));
            } // Loop add on days of the week active
            return result;
        }

    }
}
