/*
 * Inbox news item built from the news id in ext_data. The constructor waits for the CRM
 * "newsfeeds" config, finds the entry carrying that id and copies its title, asset, body, button
 * text and redirect. The message is valid only when a matching entry was found. It is always
 * readable, and GSInbox only marks it read on the server.
 */
using SwfInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using Common;

namespace Game
{
	public class NewsFeedMessageData : InboxMessageData
	{
		public override InboxMessageType Type => InboxMessageType.NewsFeed;

		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_INBOX;
		public string Asset { get; private set; }
		public string Redirect { get; private set; }
		public string ButtonText { get; set; }
		public string NewsId = "";

		private string mTitle = "";
		private string mMessage = "";
		private bool mIsValid = true;
		
		public NewsFeedMessageData(JToken ext_data)
		{
			// ext_data must be a JSON object that contains news_id.
			NewsId = ((JObject)ext_data)["news_id"].ToString();
			// Result blocks the constructor until the config request completes.
			lannelia.CRMSystem.CrmConfigResponse result = OizysManager.GetSystem<lannelia.CRMSystem>().GetCrmConfigAsync("newsfeeds").Result;
			var info_found = false;
			if (result.success)
			{
				var data = JsonConvert.DeserializeObject<List<JObject>>(result.responseString);
				foreach (var entry in data)
				{
					JToken entry_id;
					if (entry.TryGetValue("news_id", out entry_id))
					{
						// Ids are compared as strings and the search stops at the first match.
						// After a failed request or no match, every field keeps its initial value.
						if (entry_id.ToString() == NewsId)
						{
							mTitle = this.SafeConvertValue<string>(entry, "title");
							Asset = this.SafeConvertValue<string>(entry, "asset");
							mMessage = this.SafeConvertValue<string>(entry, "body");
							ButtonText = this.SafeConvertValue<string>(entry, "button");
							Redirect = this.SafeConvertValue<string>(entry, "redirect");
							info_found = true;
							break;
						}
					}
				}
			}
			
			mIsValid = info_found;
		}
		
		public override string Title => mTitle;
		public override string Message => mMessage;
		
		public override bool CanRead() => true;
		public override bool IsValid() => mIsValid;
	}
}
