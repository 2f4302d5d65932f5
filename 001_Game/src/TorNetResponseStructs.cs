/*
 * Turns tor.net JSON replies into typed objects, one class per API call, all derived from
 * TorNetResponse. Parse stores the response code and calls the subclass's ParseImpl only on
 * Success, so on failure every field keeps its initializer. Subclasses either keep the raw
 * JObject, build GuildData by running GuildServerData.Deserialize and then
 * PopulateFromGuildServerData, map JSON straight onto data classes, or parse nothing.
 * GVSGetStoreConfigResponse also changes shared state: it pushes the store config into
 * StoreManagerComponent and updates the matching store entry in PlayerProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Common;
using Game.Components;
using Ixtarex.Util;

namespace Game
{
	//
	// Defines base class for tor.net responses, and subclasses for each api call we receive responses from
	//
	public abstract class TorNetResponse
	{
		/// <summary>
		/// Assigned by Parse before any parsing, so IsSuccess is valid inside ParseImpl overrides.
		/// </summary>
		public TorNetServerManager.ResponseCodes ResponseCode;

		public bool IsSuccess { get { return ResponseCode == TorNetServerManager.ResponseCodes.Success; } }

		/// <summary>
		/// The code is stored before ParseImpl runs, so overrides that test IsSuccess always see
		/// true. On any other code the payload is ignored and subclass fields stay at their
		/// defaults (empty lists, null or 0).
		/// </summary>
		public void Parse(JToken jsonData, TorNetServerManager.ResponseCodes respCode)
		{
			ResponseCode = respCode;

			if (respCode == TorNetServerManager.ResponseCodes.Success)
			{
				ParseImpl(jsonData);
			}
		}
		/// <summary>
		/// Runs only for Success responses, but jsonData may still be null or any token type, so
		/// each override checks the shape it expects.
		/// </summary>
		protected abstract void ParseImpl(JToken jsonData);
	}

	public class SaveClientSettingsResponse : TorNetResponse
	{
		/// <summary>
		/// Only the response code matters for this call; the payload is ignored.
		/// </summary>
		protected override void ParseImpl(JToken jsonData) { }
	}

	public class SearchGuildsResponse : TorNetResponse
	{
		public List<GuildData> Guilds = new List<GuildData>();

		/// <summary>
		/// Only a non-empty JArray is read; any other shape leaves Guilds empty. Each element is
		/// deserialized to GuildServerData and copied into a fresh GuildData, and full guilds are
		/// dropped: three results with one full give two entries.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (jsonData is JArray data && data.HasValues)
			{
				foreach (JToken guildData in data)
				{
					var currentGuild = new GuildData();
					currentGuild.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData as JObject));

					if (!currentGuild.IsGuildFull)
					{
						Guilds.Add(currentGuild);
					}
				}
			}
		}
	}

	public class AdvancedSearchGuildsResponse : TorNetResponse
	{
		public List<GuildData> Guilds = new List<GuildData>();

		/// <summary>
		/// Same as SearchGuildsResponse, except full guilds are kept, so each array element yields
		/// one GuildData in server order.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (jsonData is JArray data && data.HasValues)
			{
				foreach (JToken guildData in data)
				{
					var currentGuild = new GuildData();
					currentGuild.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData as JObject));

					Guilds.Add(currentGuild);
				}
			}
		}
	}

	public class GetSpecificGuildResponse : TorNetResponse
	{
		public JObject GuildResponseData = null;

		/// <summary>
		/// Keeps the payload as a raw JObject for the caller to read; a non-object payload leaves
		/// it null.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			GuildResponseData = jsonData as JObject;
		}
	}

	public class GetMyGuildDataResponse : TorNetResponse
	{
		public GuildData GuildData = null;

		protected override void ParseImpl(JToken jsonData)
		{
			// A missing token and an explicit JSON null both leave GuildData null, and so does a
			// payload that is not an object.
			if (jsonData != null && jsonData.Type != JTokenType.Null)
			{
				var guildData = jsonData as JObject;
				if (guildData != null)
				{
					this.GuildData = new GuildData();
					this.GuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData));
				}
			}
		}
	}

	public class CreateGuildResponse : TorNetResponse
	{
		public GuildData GuildData = null;

		/// <summary>
		/// Unlike GetMyGuildDataResponse, a GuildData is always created here, even when the cast to
		/// JObject yields null and that null goes into GuildServerData.Deserialize.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			var guildData = jsonData as JObject;
			this.GuildData = new GuildData();
			this.GuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData));
		}
	}

	public class JoinGuildResponse : TorNetResponse
	{
		public GuildData GuildData = null;

		/// <summary>
		/// Builds GuildData the same way CreateGuildResponse does, with no check on the payload's
		/// shape.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			var guildData = jsonData as JObject;
			this.GuildData = new GuildData();
			this.GuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData));
		}
	}

	public class LeaveGuildResponse : TorNetResponse
	{
		public JObject leaveGuildResponseData;

		protected override void ParseImpl(JToken jsonData) { leaveGuildResponseData = jsonData as JObject; }
	}

	public class GetOsirisProfileResponse : TorNetResponse
	{
		public OsirisProfileData OsirisProfile;

		/// <summary>
		/// HasValues is called on jsonData itself, so this override expects a non-null token.
		/// IsSuccess is always true here because Parse only calls ParseImpl on Success. ToObject
		/// fills the public fields of OsirisProfileData from the matching JSON properties.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (jsonData.HasValues)
			{
				var jData = jsonData as JObject;

				if (IsSuccess && jData != null)
				{
					OsirisProfile = jsonData.ToObject<OsirisProfileData>();
				}
			}
		}
	}

	public class LinkSNSAccountResponse : TorNetResponse
	{
		public bool LinkingSuccess { get; private set; }
		public bool LinkExisted { get; private set; }
		public SNSConflictDetails ConflictDetails { get; private set; }

		private JObject root;

		/// <summary>
		/// SafeGetBool is called with a default of false, so absent keys read as false.
		/// ConflictDetails stays null unless "conflictDetails" holds an object. Inside it, MyData
		/// and TheirData are set only when their keys hold objects.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			root = jsonData as JObject;

			LinkingSuccess = root.SafeGetBool("success", false);
			LinkExisted = root.SafeGetBool("linkExisted", false);

			var conflitDetailsJson = root["conflictDetails"] as JObject;
			if (conflitDetailsJson != null)
			{
				ConflictDetails = new SNSConflictDetails();
				ConflictDetails.CanRelinkAll = conflitDetailsJson.SafeGetBool("canRelinkAll", false);
				ConflictDetails.ReversibleSwitch = conflitDetailsJson.SafeGetBool("reversibleSwitch", false);
				ConflictDetails.HasThisTypeOfCredential = conflitDetailsJson.SafeGetBool("hasThisTypeOfCredential", false);

				var myData = conflitDetailsJson["myData"] as JObject;
				if (myData != null)
					ConflictDetails.MyData = SNSConflictProfileData.Deserialize(myData);

				var theirData = conflitDetailsJson["theirData"] as JObject;
				if (theirData != null)
					ConflictDetails.TheirData = SNSConflictProfileData.Deserialize(theirData);
			}
		}
	}

	public class ResolveSNSLinkingConflictResponse : TorNetResponse
	{
		public JObject root;
		protected override void ParseImpl(JToken jsonData) { root = jsonData as JObject; }
	}

	public class AddSharedMinifigResponse : TorNetResponse
	{
		public GuildData GuildData = null;

		/// <summary>
		/// GuildData is set only when the payload is an object; otherwise it stays null.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			var guildData = jsonData as JObject;
			if (guildData != null)
			{
				this.GuildData = new GuildData();
				this.GuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData));
			}
		}
	}

	public class MarkInboxMessageAsReadResponse : TorNetResponse
	{
		public JObject markAsReadResponse;

		protected override void ParseImpl(JToken jsonData) { markAsReadResponse = jsonData as JObject; }
	}

	public class DeleteInboxMessageResponse : TorNetResponse
	{
		public JObject deleteMessageResponse;

		protected override void ParseImpl(JToken jsonData) { deleteMessageResponse = jsonData as JObject; }
	}

	public class OpenInboxMessageResponse : TorNetResponse
	{
		public JObject openMessageResponse;

		protected override void ParseImpl(JToken jsonData) { openMessageResponse = jsonData as JObject; }
	}

	public class RefreshInboxMessagesResponse : TorNetResponse
	{
		public List<JObject> messages = new List<JObject>();

		/// <summary>
		/// Reads the "msgs" array through GetJArrayValue and appends each element as a JObject in
		/// server order. If there is no array, messages stays empty.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			var rootObject = jsonData as JObject;
			var msgsArray = rootObject.GetJArrayValue("msgs");

			if (msgsArray != null)
			{
				for (int i = 0; i < msgsArray.Count; i++)
				{
					messages.Add(msgsArray[i].ToObject<JObject>());
				}
			}
		}
	}

	public class SelectPvpOpponentResponse : TorNetResponse
	{
		/// <summary>
		/// Selecting and deselecting an opponent return no data; the caller gets the outcome from
		/// ResponseCode alone.
		/// </summary>
		protected override void ParseImpl(JToken jsonData) { }
	}

	public class DeselectPvpOpponentResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData) { }
	}

	public class GetPvpOpponentsResponse : TorNetResponse
	{
		public List<PvpOpponentData> Opponents = new List<PvpOpponentData>();
		public int MyRank = 0;
		public TournamentRewards LeaderboardAwards = new TournamentRewards();

		/// <summary>
		/// Each key is read separately and only replaces its default when present. "my_rank" is
		/// cast to int, else MyRank stays 0. "pvp_opp_data" replaces the whole Opponents list, and
		/// each opponent then runs AssignStoreIdToGrowthHack. "tmnt_data" replaces
		/// LeaderboardAwards through TournamentRewards.Deserialize.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (jsonData != null)
			{
				var rank = jsonData["my_rank"];
				if (rank != null)
				{
					MyRank = (int)rank;
				}

				var fooData = jsonData["pvp_opp_data"] as JArray;
				if (fooData != null)
				{
					Opponents = fooData.ToObject<List<PvpOpponentData>>();

					// assign the store id to the growth hack for each store that needs it
					foreach (PvpOpponentData opp in Opponents)
					{
						opp.AssignStoreIdToGrowthHack();
					}
				}

				var awardsData = jsonData["tmnt_data"] as JArray;
				if (awardsData != null)
				{
					LeaderboardAwards = TournamentRewards.Deserialize(awardsData);
				}
			}
		}
	}

	public class PromoteClanMemberResponse : TorNetResponse
	{
		public GuildServerData guildServerData;

		/// <summary>
		/// Stores the raw GuildServerData rather than a GuildData; DemoteClanMemberResponse does
		/// the same. The IsSuccess check always passes here.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (IsSuccess)
			{
				var rootObject = jsonData as JObject;
				if (rootObject != null)
				{
					guildServerData = GuildServerData.Deserialize(rootObject);
				}
			}
		}
	}

	public class DemoteClanMemberResponse : TorNetResponse
	{
		public GuildServerData guildServerData;

		protected override void ParseImpl(JToken jsonData)
		{
			if (IsSuccess)
			{
				var rootObject = jsonData as JObject;
				if (rootObject != null)
				{
					guildServerData = GuildServerData.Deserialize(rootObject);
				}
			}
		}
	}

	public class GetRankLeaderboardResponse : TorNetResponse
	{
		public List<PvpOpponentData> LeaderboardEntries = new List<PvpOpponentData>();

		/// <summary>
		/// Only a JArray payload replaces the list. Each entry then gets the same
		/// AssignStoreIdToGrowthHack step used for opponents in GetPvpOpponentsResponse.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			if (jsonData is JArray)
			{
				LeaderboardEntries = jsonData.ToObject<List<PvpOpponentData>>();

				foreach(var leaderboardEntry in LeaderboardEntries)
				{
					leaderboardEntry.AssignStoreIdToGrowthHack();
				}
			}
		}
	}

	public class SendDlcTocUpdatedResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GetTimeResponse : TorNetResponse
	{
		public string TimeStr { get; set; }
		protected override void ParseImpl(JToken jsonData)
		{
			// The null-conditional gives a null TimeStr for a null payload; a missing "time" key
			// also yields null.
			TimeStr = jsonData?.Value<string>("time");
		}
	}

	/// <summary>
	/// Like many calls in this file, this returns nothing to parse; only ResponseCode is kept.
	/// </summary>
	public class GVSCompleteAgeGateResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSStartBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSStartPvpBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompleteBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompleteTutorialBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompletePvpBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUnlockCampaignResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSLootBattleResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUnlockLegoSetResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSRankUpLegoSetResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUnlockMinifigResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSLevelUpMinifigResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSEquipMinifigGearResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCombineMinifigGearResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUpgradeMinifigAbilityResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSRankUpMinifigResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompleteFlaggedEventResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompletSetTownSquareVisualProfileResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompleteTutorialStepResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSRefreshEnergyResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSPurchaseExtraEnergyResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSGetStoreConfigResponse : TorNetResponse
	{
		/// <summary>
		/// The config is applied to StoreManagerComponent before the seed is handled, so a later
		/// failure still leaves the new config in place. Any exception, from deserializing, the
		/// seed cast or the store lookup, is logged along with the raw JSON and swallowed, and
		/// ResponseCode still reports success.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
            if (IsSuccess)
			{
				var rootObject = jsonData as JObject;
				if (rootObject != null)
				{
					try
					{
						var config = jsonData.ToObject<StoreConfig>();
						StoreManagerComponent.Instance.SetStoreConfig(config);

						//STORE ITEM SEED
						var storeSeedData = jsonData["seed"];

						if (storeSeedData != null)
						{
							// The seed only has an effect when PlayerProfile already holds a store
							// under config.store. For example, a saved seed of 5 and a response
							// seed of 7 clear PurchasedItems, reset Visited and store 7. A
							// response seed of 5 changes nothing but rewrites the same seed.
							int seedVal = (int)storeSeedData;

							StoreProfileData.StoreData storeData;
							if (PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue(config.store, out storeData))
							{
								// if seed is not the same, clear out list of local store's purchased items and set visited flag so it will refresh
								if (storeData.StoreSeed != seedVal)
								{
									storeData.PurchasedItems.Clear();
									storeData.Visited = false;
								}
								storeData.StoreSeed = seedVal;
							}
						}

					}
					catch (Exception e)
					{
						LogUtils.Error(e.Message + "\nCould not deserialize StoreConfig!\n\n" + jsonData.ToString());
					}
				}
			}
		}
	}

	public class GVSRefreshStoreResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSPurchaseItemResponse : TorNetResponse
	{
		public Dictionary<string, int> ItemsAwarded { get; private set; }
		public bool ConsumeSlot { get; private set; }

		/// <summary>
		/// A payload that is not an object leaves ItemsAwarded null rather than empty. ConsumeSlot
		/// reads as false when "consumeSlot" is absent.
		/// </summary>
		protected override void ParseImpl(JToken jsonData)
		{
			var rootObject = jsonData as JObject;
			if (rootObject != null)
			{
				// A missing "itemsPurchased" awards no items.
				var rawResultItems = rootObject["itemsPurchased"] as JObject;
				ItemsAwarded = rawResultItems?.ToObject<Dictionary<string, int>>() ?? new Dictionary<string, int>();
				ConsumeSlot = rootObject.SafeGetBool("consumeSlot", false);
			}
		}
	}

	public class GVSVisitStoreResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSClearPurchasedItemsResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCompleteActivityResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUpdateInProgressActivityResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSUseBrickSeparatorResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSRefreshArenaAttemptsResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSArenaAttemptCooldownSkipResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSSetNewDailyLoginCalendar : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSClaimDailyLoginRewardResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class GVSCraftGearItemResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	/// <summary>
	/// Transaction checks carry no payload here; only the response code is recorded.
	/// </summary>
	public class CheckForTransactionAndCollectResponse: TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}

	public class CheckPendingTransactionsResponse : TorNetResponse
	{
		protected override void ParseImpl(JToken jsonData)
		{
		}
	}
}
