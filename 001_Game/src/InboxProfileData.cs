using Common;
using Game.Components.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Structure for the persistent state of the player's inbox.
    /// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class InboxProfileData
	{
		[JsonProperty("messages")]
		[Browsable(false)]
		[TemplateIgnore(true)]
        public List<HermesMessageData> Messages { get; set; } = new List<HermesMessageData>();

        [JsonIgnore]
		[Browsable(false)]
		[TemplateIgnore(true)]
        public JObject PreMarshalledMessagesObj = null;


		public JObject Serialize()
		{
			JObject saveData = new JObject();
			saveData = JObject.FromObject(this);

			//Regardless of whether we have premarshalled messages or not, add this placeholder to save data
			//so that UpdateDevOptionsEvent() won't inadvertently wipe the save data file.
			saveData["preMarshalMessages"] = PreMarshalledMessagesObj;

			return saveData;
		}

		public static InboxProfileData Deserialize(JObject data)
		{
			InboxProfileData inboxData;

			//Check for null so that we don't accidentally deserialize Development Option's message
			if (data == null)
			{
				inboxData = new InboxProfileData();
				inboxData.PreMarshalledMessagesObj = null;

				return inboxData;
			}

			inboxData = data.ToObject<InboxProfileData>();
			inboxData.PreMarshalledMessagesObj = data.GetJObjectValue("preMarshalMessages");

			//Update Inbox Notification to reflect new live data
			UpdateInboxNotifications();
			return inboxData;
		}

		/// <summary>
		/// Async void, so exceptions thrown outside the per-message try block are not observable by
		/// callers.
		/// </summary>
		public static async void UpdateInboxNotifications()
		{
			var unreadMessagesNotifications = new CloneableList<ItemIdNotificationData>();
			var response = await TorNetServerManager.Instance.RefreshInboxMessages();

			if (response.ResponseCode == TorNetServerManager.ResponseCodes.Success)
			{
				foreach(var obj in response.messages)
				{
					try
					{
						JToken messageType;
						JToken messageData = null;

						//Tempos can either come as a message from Hermes or as a daily gift incentive from CDN
						//Ignore CDN type
						bool IsMessage = obj.TryGetValue("message_type", out messageType) && obj.TryGetValue("ext_data", out messageData);
						if(IsMessage)
						{
							JToken unread;
							bool isSuccess = obj.TryGetValue("unread", out unread);

							// A missing "unread" key counts as read.
							if (isSuccess && (bool)unread)
							{
								//Add unread message to notification queue
								var item = new ItemIdNotificationData
								{
									ID = obj["id"].ToString(),
									State = NotificationState.New
								};
								unreadMessagesNotifications.Add(item);

                                JObject giftObject = JObject.Parse(messageData.ToString());
                                JToken gifts;
                                if (giftObject.TryGetValue("gifts", out gifts))
                                {
                                    // Resets are applied only for unread messages, so each message
                                    // triggers its resets while it stays unread.
                                    TryClaimResets(gifts);
                                }
                            }
						}
					}
					catch(Exception e)
					{
						// A malformed message is logged and skipped; the rest of the batch still
						// gets processed.
						Common.LogUtils.Error("Unable to parse JSON Object. " + e.Message);
					}
				}

				// Runs only on a successful response, and replaces the NewsUpdated notifications
				// with the full unread set.
				NotificationManager.Instance.Set(NotificationType.NewsUpdated, unreadMessagesNotifications);
			}
		}

		public static void TryClaimResets(JToken resets)
        {
            var inventory = PlayerProfile.Instance?.InventoryData;
			var messageSubList = new List<JObject>();
			
            foreach (var reset in resets)
			{
				var goodName = reset["name"].ToString();
				// "value" must parse as an int even for reset_age and reset_profile, or int.Parse
				// throws before the switch.
				var value = int.Parse(reset["value"].ToString());

                if (!goodName.StartsWith("reset_")) continue;
                switch (goodName)
                {
                    case "reset_age":
                        PlayerProfile.Instance.ProfileFieldsData.SetPlayerAge(-1);
                        // Returns rather than breaks, so any reset entries after reset_age or
                        // reset_profile are ignored.
                        return;
                    case "reset_profile":
                        return;
                    case "reset_softCurrency":
                        // The false argument is passed through to SetItem unchanged; the value
                        // sets the amount rather than adding to it.
                        inventory.SetItem("SoftCurrency", value, false);
                        break;
                    case "reset_hardCurrency":
                        inventory.SetItem("HardCurrency", value, false);
                        break;
                    case "reset_energy":
                        inventory.SetItem("Energy", value, false);
                        break;
                    case "reset_binEnergy":
						inventory.SetItem("BinEnergy", value, false);
                        break;
                    case "reset_guildCurrency":
                        inventory.SetItem("GuildCurrency", value, false);
                        break;
                    case "reset_pvpCurrency":
                        inventory.SetItem("PvPCurrency", value, false);
                        break;
                    case "reset_binCurrency":
                        inventory.SetItem("BinCurrency", value, false);
                        break;
                }
            }
        }
    }
}
