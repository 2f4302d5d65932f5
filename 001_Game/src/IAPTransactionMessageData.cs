/*
 * Inbox message for an in-app purchase, filled from the server's ext_data JSON. Its text is built
 * from the purchased item's name, looked up by entry id in the game database, and from the
 * player's alias. GSInbox opens this type on the server but does not claim its items.
 */
using static Game.Reward;
using Ixtarex.Engine;
using static Ixtarex.Engine.LocalizationExtensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class IAPTransactionMessageData : InboxMessageData
	{
		[JsonProperty("ext_data")]
		private MessageData mMessageData = new MessageData();

		public override InboxMessageType Type => InboxMessageType.IAPTransaction; 
		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_INBOX;
		/// <summary>
		/// Converts the item dictionary into a new list of (key, amount) tuples on every read.
		/// </summary>
		public override List<Tuple<string, int>> Items => mMessageData.Items.Select(x => Tuple.Create(x.Key, x.Value)).ToList(); 

		/// <summary>
		/// Null when no IAP item matches the entry id.
		/// </summary>
		public string IAPString => GameDatabase.Instance.FindIAPItem(mMessageData.EntryID)?.LocSingular;

		private class MessageData
		{
			[JsonProperty("message")]
			public string Message = "";
			
			[JsonProperty("items")]
			public Dictionary<string, int> Items = new Dictionary<string, int>();
			
			[JsonProperty("claimed")]
			public bool Claimed = true;
			
			[JsonProperty("entry_id")]
			public string EntryID = "";
		}

		public override string Title => Game.Localization.ENTRY.INBOX_IAP_TRANSACTION_TITLE;
		public override string Message => GameApplication.Instance.World.GetLocalization().FormatString(Game.Localization.ENTRY.INBOX_IAP_TRANSACTION_DESC, IAPString, PlayerProfile.Instance.Alias);

		public override bool CanRead() => mMessageData.Claimed;

		public override bool IsValid() => true;

		public bool ClaimedServerSide => mMessageData.Claimed;

		public void ClearResetItems()
		{
			mMessageData.Items.Clear();
		}
	}
}
