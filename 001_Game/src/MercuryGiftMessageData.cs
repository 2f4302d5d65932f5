/*
 * Inbox gift message whose ext_data holds a dictionary of items and amounts. It shows fixed
 * localized text and is tracked as a CRM reward. GSInbox claims its items when the message is
 * read.
 */
using static Game.Reward;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class MercuryGiftMessageData : InboxMessageData
	{
		[JsonProperty("ext_data")]
		private MessageData mMessageData = new MessageData();

		private class MessageData
		{
			[JsonProperty("items")]
			public Dictionary<string, int> Items = new Dictionary<string, int>();
		}

		/// <summary>
		/// Converts the dictionary into a new list of (key, amount) tuples on every read.
		/// </summary>
		public override List<Tuple<string, int>> Items => mMessageData.Items.Select(x => Tuple.Create(x.Key, x.Value)).ToList();

		public override string Title => Game.Localization.ENTRY.MESSAGE_TITLE_MERCURY_AWARD;
		public override string Message => Game.Localization.ENTRY.MESSAGE_BODY_MERCURY_AWARD;

		public override InboxMessageType Type => InboxMessageType.MercuryGift;
		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CRM_REWARD;
		
		/// <summary>
		/// Readable only when the gift holds no items; any entry in the dictionary makes CanRead
		/// false.
		/// </summary>
		public override bool CanRead() => Items.Count == 0;

		public override bool IsValid() => true;
	}
}
