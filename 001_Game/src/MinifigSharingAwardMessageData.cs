/*
 * Inbox message that rewards minifig sharing. It is deserialized from ext_data holding explorer
 * and builder use lists, a single reward and a claimed flag. GSInbox opens it on the server and
 * claims its reward when it is read.
 */
using static Game.Reward;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Game
{
	public class MinifigSharingAwardMessageData : InboxMessageData
	{
		[JsonProperty("ext_data")]
		private MessageData mMessageData = new MessageData();

		/// <summary>
		/// Lists of uses grouped under the "explorer" and "builder" keys of the "uses" object.
		/// </summary>
		public class SharedMinifigData
		{
			[JsonProperty("explorer")]
			public List<string> ExplorerUses = new List<string>();
			
			[JsonProperty("builder")]
			public List<string> BuilderUses = new List<string>();
		}

		/// <summary>
		/// Has no JsonProperty attributes, so Newtonsoft maps its fields by their own member names.
		/// </summary>
		public class Reward
		{
			public string Item = "";
			public int Amount = 0;
		}
		
		private class MessageData
		{
			[JsonProperty("uses")]
			public SharedMinifigData MinifigUses = new SharedMinifigData();
			
			[JsonProperty("rwd")]
			public Reward Reward = new Reward();
			
			[JsonProperty("claimed")]
			public bool Claimed = false;
		}
		
		/// <summary>
		/// Always a one-element list built from the single reward's item and amount.
		/// </summary>
		public override List<Tuple<string, int>> Items => new List<Tuple<string, int>>() { Tuple.Create(mMessageData.Reward.Item, mMessageData.Reward.Amount) };
		
		public override string Title => Game.Localization.ENTRY.MESSAGE_TITLE_MINIFIG_SHARING_AWARD;
		public override string Message => Game.Localization.ENTRY.MESSAGE_BODY_MINIFIG_SHARING_AWARD;

		public override InboxMessageType Type => InboxMessageType.MinifigSharingReward; 
		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_INBOX;
		
		public override bool CanRead() => Items.Count == 0;

		public override bool IsValid() => true;
	}
}
