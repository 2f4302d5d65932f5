/*
 * Turns a social event record into a campaign event model. ParseEvent reads the embedded
 * "_template" JSON string and takes the event type and notification setting from its
 * "event_tuning" section. It copies the name, ID and start and end times from the event itself.
 * EventData holds the shared fields, FullTemplate builds a template path from Template, and
 * EventDataEventArgs carries one EventData to event handlers.
 */
using System;
using Common;
using Game;
using Manhattan;

namespace Game
{
    public class EventDataEventArgs : EventArgs
    {
        public EventData Data;
    }

    public class EventData
    {
        public string Template;
        public uint StartTime;
        public uint EndTime;
        public string Name;
        public string sem_id;
        public bool NotificationEnabled;
        public string FullTemplate => "Templates/Campaigns/Events/" + Template + ".tx";
        public ActionPhaseModeComponent.CampaignEventType Type;
    }

    public class CampaignEventdata : EventData
    {
        public const string kCategory = "sem_lego_campaign_event";


        public static CampaignEventdata ParseEvent(lannelia.SocialEvent ev)
        {
            CampaignEventdata newData = new CampaignEventdata();
            Newtonsoft.Json.Linq.JObject tuning = Newtonsoft.Json.Linq.JObject.Parse((string)ev.InternalJson["_template"]);

            Newtonsoft.Json.Linq.JToken eventTypeJson = tuning["event_tuning"]["_event_type"]["value"];
            // The template is the key of the first property under "_event_type"."value", not a
            // value, so {"value":{"x":{...}}} gives "x".
            newData.Template = ((Newtonsoft.Json.Linq.JProperty)eventTypeJson.First).Name;
            newData.Name = ev.EventName;
            newData.sem_id = ev.EventID;

            Newtonsoft.Json.Linq.JToken notificationsJson = tuning["event_tuning"]?["_notifications"]?["value"];
            // Notifications default to on when the "_notifications" path is absent; when present,
            // they are on only if the first property key is exactly "on".
            newData.NotificationEnabled = notificationsJson == null ||
                                          ((Newtonsoft.Json.Linq.JProperty) notificationsJson.First).Name == "on";

            newData.StartTime = ev.StartDate;
            newData.EndTime = ev.EndDate;
            newData.Type = ActionPhaseModeComponent.CampaignEventType.Event;

            return newData;
        }
    }
}
