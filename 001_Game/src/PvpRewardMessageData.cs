/*
 * Inbox message for a PvP leaderboard reward, deserialized from the reward list and claimed flag
 * in ext_data. Because its tracking source is the leaderboard, GSInbox passes the player's PvP
 * rank when it grants the rewards.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class PvpRewardMessageData : InboxMessageData
	{
		[JsonProperty("ext_data")]
		private MessageData mMessageData = new MessageData();

		/// <summary>
		/// Has no JsonProperty attributes, so Item and Amount map by their own names.
		/// </summary>
		public class Reward
		{
			public string Item = "";
			public int Amount = 0;
		}

		private class MessageData
		{
			[JsonProperty("rewards")]
			public List<Reward> Rewards = new List<Reward>();
			
			[JsonProperty("claimed")]
			public bool Claimed = false;
		}

		/// <summary>
		/// Builds a new list of (item, amount) tuples on every read.
		/// </summary>
		public override List<Tuple<string, int>> Items => mMessageData.Rewards.Select(x => Tuple.Create(x.Item, x.Amount)).ToList();

		public override string Title => Game.Localization.ENTRY.MESSAGE_TITLE_PVP_AWARD;
		public override string Message => Game.Localization.ENTRY.MESSAGE_BODY_PVP_AWARD;

		public override InboxMessageType Type => InboxMessageType.PvpReward;
		public override TRACKING_INCOME_SOURCE TrackingSource => TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_LEADERBOARD_REWARD_RECEIVED;
		
		/// <summary>
		/// Readable only when the reward list is empty; the claimed flag plays no part in this.
		/// </summary>
		public override bool CanRead() => Items.Count == 0;

		public override bool IsValid() => true;
	}
}
