/*
 * Campaign component for timed events. Its active and ended states come from the matching event
 * data held by the campaign manager. A sub-type picks the localized label for the event. If the
 * manager, the event data or its timer info is missing, both states read as false.
 */
using System.ComponentModel;
using Ixtarex.Engine;

namespace Game
{
    [Component("Campaign/EventCampaignComponent", false)]
    public class Event : Campaign
    {
        public bool IsReplayable { get; set; }
        public override bool IsActive
        {
            get
            {
                // GetEventCampaignByCampaignId is called with false as its second argument. Any
                // null link in the chain falls through to false.
                return CampaignManagerComponent.Instance?.GetEventCampaignByCampaignId(CampaignId, false)?.EventTimeInfo?.EventActive ?? false;
            }
        }

        /// <summary>
        /// Fetches EventEnded for the campaign data
        /// </summary>
        public bool IsEnded
        {
            get
            {
                return CampaignManagerComponent.Instance?.GetEventCampaignByCampaignId(CampaignId, false)?.EventTimeInfo?.EventEnded ?? false;
            }
        }

        /// <summary>
        /// Kept out of the template data and hidden from the property browser, so it has to be set
        /// from code.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [Browsable(false)]
        public string EventId { get; set; } = string.Empty;
        /// <summary>
        /// Maps each of the six SubType members to its localized label key. Any other value gives
        /// an empty string.
        /// </summary>
        public string EventTypeLoc
        {
            get
            {
                switch (SubType)
                {
                    case EventSubType.Collector:
                        return Localization.CAMPAIGNS.EVENT_TYPE_COLLECTOR;
                    case EventSubType.Basic:
                        return Localization.CAMPAIGNS.EVENT_TYPE_BASIC;
                    case EventSubType.Master:
                        return Localization.CAMPAIGNS.EVENT_TYPE_MASTER;
                    case EventSubType.Goodie:
                        return Localization.CAMPAIGNS.EVENT_TYPE_GOODIE;
                    case EventSubType.Special:
                        return Localization.CAMPAIGNS.EVENT_TYPE_SPECIAL;
                    case EventSubType.Unboxed:
                        return Localization.CAMPAIGNS.EVENT_TYPE_UNBOXED;
                    default:
                        return string.Empty;
                }
            }
        }
        public EventSubType SubType { get; set; }
        public enum EventSubType
        {
            Collector = 0,
            Basic = 1,
            Master = 2,
            Goodie = 3,
            Special = 4,
            Unboxed = 5
        }
    }
}
