/*
 * Inbox gift message deserialized from ext_data. Its body text comes from the payload, and its
 * gifts are name/value pairs exposed as item tuples. GSInbox claims these items through the reward
 * system when the message is read.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class SecuredGiftMessageData : InboxMessageData
	{
		[JsonProperty("ext_data")]
		private MessageData mMessageData = new MessageData();

		public override InboxMessageType Type => InboxMessageType.SecuredGift;
		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_INBOX;
		/// <summary>
		/// Rebuilt on every read, so Items.Count always reflects the current gift list.
		/// </summary>
		public override List<Tuple<string, int>> Items => mMessageData.Gifts.Select(x => Tuple.Create(x.Name, x.Value)).ToList();

		private class MessageData
		{
			[JsonProperty("message")]
			public string Message = "";
			
			[JsonProperty("gifts")]
			public List<Gift> Gifts = new List<Gift>();
			
			[JsonProperty("claimed")]
			public bool Claimed = false;
		}
		
		private class Gift
		{
			[JsonProperty("name")]
			public string Name = "";
			
			[JsonProperty("value")]
			public int Value = 0;
		}
		
		public override string Title => Game.Localization.ENTRY.MESSAGE_TITLE_TUNA_GIFT;
		public override string Message => mMessageData.Message;

		/// <summary>
		/// Readable only once the gift list is empty, which is the state ClearResetItems produces.
		/// </summary>
		public override bool CanRead() => Items.Count == 0;

		public override bool IsValid() => true;

		public void ClearResetItems()
		{
			mMessageData.Gifts.Clear();
		}
	}
}
