using System;
using System.Linq;
using lannelia;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Base class for creating an EventCampaign object. Info is divided by 2 sections.
    /// 1. Template info : This is the original info used to determine the event type
    /// and check for any options available such as having optional required units.
    /// This data is available from the start.
    /// 2. SEM info : This info is set later on when the SEM data is obtained and is
    /// used to set when the event will start and end.
    /// </summary>
    public class EventCampaignData
    {
        private const string kRewardsLocId = ".REWARD";
        public const string kSharedCategory = "sem_lego_shared_event";
        public const string kPerNodeCategory = "sem_lego_per_node_event";
        public const string kEnergyCategory = "sem_lego_energy_event";
        public enum SemEventType
        {
            Shared,
            PerNode,
            Energy
        }

        // -----------------------------------------
        // Generic event data from flat template
        //------------------------------------------

        public bool EventLocked { get; set; } = false;
        public uint StartTime;
        public uint EndTime;
        public string sem_id;

        // paper fields
        public bool NotificationEnabled;
        public ActionPhaseModeComponent.CampaignEventType Type;
        public string TemplateName;
        public string EventName;
        public string EarnImage;
        public string LocTabName;
        public string EarnText { get { return LocTabName + kRewardsLocId; } }

        public int MinPlayerLevel;
        public EventTimerInfo EventTimeInfo;
        public Event Campaign;
        public virtual void ParseEventData(SocialEvent ev)
        {
            // Throws if the template JSON lacks event_tuning or _event_type, since those lookups
            // are not null-guarded.
            JObject jsonObject = JObject.Parse((string)ev.InternalJson["_template"]);
            var eventType = jsonObject["event_tuning"]["_event_type"]["value"];

            // The template name is the first property name under the event type's value.
            TemplateName = ((Newtonsoft.Json.Linq.JProperty)eventType.First).Name;
            EventName = ev.EventName;
            sem_id = ev.EventID;

            var notificationData = jsonObject["event_tuning"]?["_notifications"]?["value"];
            // Notifications default to on when the field is absent; any option other than "on"
            // turns them off.
            NotificationEnabled = notificationData != null ? ((Newtonsoft.Json.Linq.JProperty)notificationData.First).Name == "on" : true;

            StartTime = ev.StartDate;
            EndTime = ev.EndDate;
            Type = ActionPhaseModeComponent.CampaignEventType.Event;
        }

        /// <summary>
        /// For template name X, this gives "Templates/Campaigns/Events/X.tx".
        /// </summary>
        public string FullTemplate { get => "Templates/Campaigns/Events/" + TemplateName + ".tx"; }

        public bool Replayable = true;
        /// <summary>
        /// The base type reports no node overrides; subclasses replace this with their own tables.
        /// </summary>
        public virtual bool HasOverrideForNode(int chapter, int node) { return false; }

        public SemEventType CurEventType;
        public EventCampaignData()
        {
            EventTimeInfo = new EventTimerInfo();
        }
    }
}
