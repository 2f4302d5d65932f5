/*
 * Runs the game's connection to its game server through a ClientServerInterface and turns requests
 * and replies into tasks. The first Init builds an OnlineConfig, subscribes to the interface's
 * state and receive events and starts it. Each Send or Get method builds an action name and an
 * optional JObject payload and passes them to SendTransmissionToGameServer. That method posts a
 * DataTransmission and stores a callback under the transmission ID in TransmissionIdToTaskMap. The
 * receive handler completes requests by that ID and dispatches unsolicited messages by their
 * "action" field. OnUpdate advances the interface each frame and polls a remote status endpoint
 * about every five minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Net;
using System.Net.Http;

using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface;
using LorsaRa;
using Game.Components;
using Game.Components.UI;
using Game.Components.UI.Popups;

using lannelia;
using Common;
using System.Diagnostics;
using System.IO.Compression;

namespace Game {
	/// <summary>
	/// Global component holding connection state, the pending-request map and cached guild and PvP
	/// data. UI code reads that cached data through public fields, so the values here are only as
	/// fresh as the last message or request that wrote them.
	/// </summary>
	public class TorNetServerManager : Component {
		/// <summary>
		/// Codes read from a response's "result" field and cast straight to this enum. Values are
		/// grouped in numeric blocks per subsystem. Because an integer cast to an enum is unchecked
		/// in C#, a server value with no member here still arrives, as that raw number, rather than
		/// failing.
		/// </summary>
		public enum ResponseCodes {
			/// <summary>
			/// Success is the value the apply_config callback in the receive handler compares
			/// against. Every other member is some kind of failure or non-success outcome.
			/// </summary>
			Success = 0,

			/// <summary>
			/// Used as the fallback when a response JSON has no "result" key, so a reply without a
			/// result never reads as Success.
			/// </summary>
			NoResultFoundInResponse = 1000,
			SaveProfileFailed = 1001,
			SaveStandardProfileFailed = 1002,
			/// <summary>
			/// Produced locally: ClearTransmissions fails every pending request with it, and
			/// SendTransmissionToGameServer returns it at once while CurrentState is ShutDown.
			/// </summary>
			ClientDisconnected = 1003,
			InvalidClanDataSent = 1004,
			CreateClanFailed = 1005,
			SetClanFieldFailed = 1006,
			SaveProfileClanDataFailed = 1007,
			SaveProfilePvpDataFailed = 1008,
			/// <summary>
			/// Produced locally when there is no interface yet or PostTransmission returns false.
			/// In that case no callback is registered for the request.
			/// </summary>
			PostTransmissionFailed = 1009,
			InvalidJsonFormat = 1010,
			NullReference = 1011,
			IndexOutOfBounds = 1012,
			InvalidAction = 1013,
			InvalidInput = 1014,
			InvalidVersion = 1015,
			AccessTokenEmpty = 1016,
			KeyNotFound = 1017,
			FederationResponseNon200 = 1018,
			FailedToCalculateLevel = 1019,
			CouldNotGetRankInLeaderboard = 1020,
			CouldNotGetEventParticipationDate = 1021,
			CouldNotGetPvpOpponentData = 1022,
			OpponentAlreadyLocked = 1023,
			CooldownTimerAlreadyStarted = 1024,
			FailedToDeserializeMinifigData = 1025,
			RewardAlreadyClaimed = 1026,
			FailedToConsumeInventoryItem = 1027,
			NoSelectedPvpOpponent = 1028,
			PvpOpponentNotLocked = 1029,

			/// <summary>
			/// A single marker value. No other member sits between it and the marshal block that
			/// starts at 1300.
			/// </summary>
			ActionPhaseErrorsStart = 1100,

			MarshalFailedToRetrieveSourceData = 1300,
			MarshalFailedToGetDestinationData = 1301,
			MarshalFailedToAddDestinationData = 1302,
			MarshalFailedToDeleteSourceData = 1303,
			MarshalFailedToProcessDestination = 1304,
			MarshalFailedToCleanUpSource = 1305,
			MarshalMockFailure = 1306,

			TransmissionInvalidType = 1350,
			TransmissionFailedToReadData = 1351,
			TransmissionFailedToParseData = 1352,
			TransmissionInvalidOrMissingAction = 1353,
			TransmissionReceiverNotFoundForAction = 1354,
			TransmissionReceiverFailedToHandleTransmission = 1355,

			//Hestia

			HestiaSystemFailedToGetAccessToken = 1400,
			HestiaSystemFailedToRetrieveConfig = 1401,
			HestiaSystemFailedToInitialize = 1402,
			HestiaSystemFailedToParseConfig = 1403,
			HestiaSystemFailedToLoadDefaultConfig = 1404,
			HestiaSystemFailedToRefreshConfig = 1405,
			HestiaSystemFailedToApplyConfig = 1406,
			HestiaSystemNullPendingConfig = 1407,
			HestiaSystemConfigNotModified = 1408,
			HestiaSystemFailedToRefreshWhileStillRefreshing = 1409,
			HestiaSystemInitializeFailedToRegisterTransmissionHandler = 1410,

			//Hermes

			HermesSystemFailedToInitialize = 1450,
			HermesSystemFailedToGetAccessToken = 1451,
			HermesSystemFailedToRetrieveInboxMessages = 1452,
			HermesSystemFailedToDeleteInboxMessages = 1453,
			HermesSystemFailedToRetrieveSecuredMessages = 1454,
			HermesSystemFailedToDeleteSecuredMessages = 1455,
			HermesSystemFailedToRefreshInboxMessages = 1456,
			HermesSystemRefreshSecureInboxMessagesFailedToMarshal = 1457,
			HermesInboxFailedToDeserialize = 1458,
			HermesInboxFailedToDeserializeMessage = 1459,
			HermesInboxFailedToAddMessagesWithoutMarshalling = 1460,
			HermesInboxFailedToMigratePreMarshalledMessages = 1461,
			HermesMarshalDestinationFailedToDeserializeMessageData = 1462,
			HermesMarshalDestinationFailedToAddData = 1463,
			HermesMarshalSourceFailedToDeleteSourceData = 1464,
			HermesSystemInitializeFailedToRegisterTransmissionHandler = 1465,
			HermesSystemHandleMarkInboxMessageAsReadFailedToMarkMessageAsRead = 1466,
			HermesSystemHandleOpenInboxMessageFailedToOpenMessage = 1467,
			HermesSystemHandleRefreshMessagesFailedToRefreshAnyMessage = 1468,
			HermesSystemUnrecognizedMessageType = 1469,
			HermesMarshalDestinationAddDataFailedToSaveToSeshat = 1470,
			HermesMarshalDestinationProcessFailedToSaveToSeshat = 1471,
			HermesSystemFailedToParseSecuredGiftMessage = 1472,
			HermesInboxFailedToCreateMessageFromData = 1473,
			HermesInboxFailedToProcessPvpRewards = 1474,

			//Event

			EventSystemFailedToGetAccessToken = 1500,
			EventSystemFailedToRetrieveEvents = 1501,
			EventSystemFailedToDeserializeEventObject = 1502,
			EventSystemFoundTooManyPVPEvents = 1503,

			//Osiris

			OsirisEventFailedToDeserializeEventData = 1550,
			OsirisEventFailedToDeserializeTournamentData = 1551,
			OsirisEventFailedToDeserializeAwardData = 1552,
			OsirisEventFailedToDeserializeGiftData = 1553,
			OsirisSystemNoEventRunning = 1554,
			OsirisSystemEventDataInvalidFormat = 1555,
			OsirisSystemEventDataIdMissing = 1556,
			OsirisSystemEventDataIdInvalid = 1557,
			OsirisSystemFailedToDeserializeOsirisProfileData = 1558,
			OsirisSystemNoOsirisProfileData = 1559,
			OsirisSystemFailedToDeserializeProfileClanData = 1560,
			OsirisSystemFailedToDeserializeRankFieldData = 1561,
			OsirisSystemFailedToDeserializeClanData = 1562,
			OsirisSystemUserAlreadyInClan = 1563,
			OsirisSystemFailedToGetClanField = 1564,
			OsirisSystemInvalidClanPermissions = 1565,
			OsirisSystemRankNotEligibleForManipulation = 1566,
			OsirisSystemFailedToJoinClan = 1567,
			OsirisSystemJoinClanFailedClanFull = 1568,
			OsirisSystemJoinClanPendingApproval = 1569,
			OsirisSystemUserNotInClan = 1570,
			OsirisSystemFailedToPopulateClanData = 1571,
			OsirisSystemFailedToAddSharedMinifig = 1572,
			OsirisSystemFailedToRegisterTransmissionHandler = 1573,
			OsirisSystemFailedToGetOsirisProfile = 1574,
			OsirisSystemJoinClanFailedClanDoesNotExist = 1575,

			//Seshat

			SeshatSystemFailedToInitialize = 1600,
			SeshatSystemFailedToLockProfile = 1601,
			SeshatSystemFailedToLoadDefaultProfile = 1602,
			SeshatSystemFailedToReconcileProfile = 1603,
			SeshatSystemFailedToFindClientDataKey = 1604,
			SeshatSystemFailedToGetProfileFromFed = 1605,
			SeshatSystemFailedToSaveProfile = 1606,
			SeshatSystemFailedToGetBatchProfiles = 1607,
			SeshatSystemFailedToRegisterTransmissionHandler = 1608,
			SeshatSystemInitializeFailedToSetProfileDefaultData = 1609,
			SeshatSystemInitializeFailedToProcessProfileRewards = 1610,
			SeshatSystemInitializeFailedToGenerateRandomName = 1611,
			SeshatSystemRetrieveSharedMinifigDataFailedToDeserialize = 1612,
			SeshatSystemInitializeSharedMinifigDataFailedToRetrieveData = 1613,
			SeshatSystemInitializeSharedMinifigDataFailedToStoreData = 1614,
			SeshatSystemRetrieveSharedMinifigDataFailedToGetData = 1615,
			SeshatSystemStoreSharedMinifigDataFailedToPutData = 1616,
			SharedMinifigDataDeserializeFailedToDeserializeSharedMinifigTotalData = 1617,
			SeshatSystemInitializeSharedMinifigDataFailedToMarshalSharedMinifigData = 1618,
			SeshatSystemRetrievePvpRewardsDataFailedToGetData = 1619,
			SeshatSystemStorePvpRewardsDataFailedToPutData = 1620,
			SeshatSystemRetrievePvpRewardsFailedToDeserialize = 1621,
			SeshatSystemInitializePvpRewardsDataFailedToMarshalPvpRewardsData = 1622,
			SeshatSystemFailedToCheckForPvpRewards = 1623,
			SharedMinifigMarshalDestinationFailedToParseMessage = 1624,
			SeshatSystemFailedToRetrievePendingTransactions= 1625,

			//GameDatabase

			TierRewardContainerFailedToParseExpRequirement = 1650,
			SetRewardFailedToDeserializeReward = 1651,
			TierRewardContainerFailedToDeserializeReward = 1652,
			PlayerLevelUpInfoFailedToDeserializeTierRewardContainer = 1653,
			PlayerLevelUpInfoCannotRewardPlayerExperience = 1654,
			PlayerLevelUpInfoFailedToDeserializeTierExpRequirementContainer = 1655,
			MinifigAttributesCalculatorFailedToDeserializeMinifigAttributeGrowth = 1656,
			AbilityCostTierRankFailedToDeserializeCostData = 1657,
			AbilityCostTableFailedToDeserializeAbilityCostTierRank = 1658,
			AbilityItemFailedToDeserializeAbilityRank = 1659,
			MinifigAbilityItemFailedToDeserializeAbilityItem = 1660,
			MinifigItemFailedToDeserializeGameItem = 1661,
			MinifigItemFailedToDeserializeMinifigAbility = 1662,
			MinifigItemFailedToDeserializeMinifigGearTierInfo = 1663,
			MinifigItemFailedToLoadGearInfoJsonFromFile = 1664,
			MinifigItemFailedToDeserializeTags = 1665,
			MinifigItemFailedToDeserializeAbilities = 1666,
			MinifigItemFailedToDeserializeAttributesCalculator = 1667,
			GachaBoxFailedToDeserialize = 1668,
			GachaInvalidGachaId = 1669,
			GachaManagerLootTableNotFound = 1670,
			GameDatabaseFailedToLoadMetaXLSX = 1671,
			GameDatabaseFailedToDeserializeGachaManager = 1672,
			SetItemFailedToDeserializeGameItem = 1673,
			SetItemFailedToDeserializeTags = 1674,
			SetItemFailedToDeserializeAbilities = 1675,
			SetItemFailedToDeserializeReward = 1676,
			GameDatabaseFailedToDeserializeExperienceTable = 1677,
			GameDatabaseFailedToDeserializeMinifigShardTable = 1678,
			GameDatabaseFailedToDeserializeSetShardTable = 1679,
			GameDatabaseFailedToDeserializeLevelUpCostTable = 1680,
			GameDatabaseFailedToDeserializeMinifigRankUpCostTable = 1681,
			GameDatabaseFailedToDeserializeSetRankUpCostTable = 1682,
			GameDatabaseFailedToDeserializeDefaultInventoryTable = 1683,
			GameDatabaseFailedToDeserializeDefaultMinifigs = 1684,
			GameDatabaseFailedToDeserializeDefaultLegoSets = 1685,
			GameDatabaseFailedToDeserializePlayerNamePrefixTable = 1686,
			GameDatabaseFailedToDeserializePlayerNameRootTable = 1687,
			GameDatabaseFailedToDeserializePlayerNameSuffixTable = 1688,
			GameDatabaseFailedToDeserializeGearStats = 1689,
			GameDatabaseFailedToDeserializePowerWeights = 1690,
			GameDatabaseFailedToLoadPlayerLevelUpFile = 1691,
			GameDatabaseFailedToDeserializePlayerLevelUpInfo = 1692,
			GameDatabaseFailedToDeserializeTimerRefreshIntervals = 1693,
			GameDatabaseFailedToDeserializeEnergyRefreshAmount = 1694,
			GameDatabaseFailedToDeserializeStoreRefreshTimes = 1695,
			GameDatabaseFailedToDeserializeRegularRefreshTimes = 1696,
			GameDatabaseFailedToParseMinifigs = 1697,
			GameDatabaseFailedToParseLegoSets = 1698,
			GameDatabaseFailedToParseMinifigAbilities = 1699,
			GameDatabaseFailedToParseEnergyRefreshCosts = 1700,
			GameDatabaseFailedToDeserializeAbilityCostTable = 1701,
			GameDatabaseFailedToParseEnergyTable = 1702,
			GameDatabaseFailedToParseFreeItemTimers = 1703, 
			GameDatabaseFailedToParseLevelGatedContent = 1704,
			GameDatabaseFailedToLoadGearListJsonFile = 1705,
			GameDatabaseFailedToDeserializeMinifigItem = 1706,
			GameDatabaseFailedToLoadMinifigJsonFile = 1707,
			GameDatabaseFailedToDeserializeMinifigItemWithFile = 1708,

			//Asset

			AssetSystemFileNotFound = 1750,
			AssetSystemFailedToSeek = 1751,
			AssetSystemFileTooLarge = 1752,
			AssetSystemFailedToRead = 1753,
			AssetSystemFailedToCloseFile = 1754,
			AssetSystemFailedToParseJson = 1755,

			//GVSTransmission
			ProfileFailedToDeserializeAchievements = 1800,
			ProfileFailedToDeserializeBattleTeamData = 1801,
			ProfileFailedToDeserializeCampaignData = 1802,
			ProfileFailedToDeserializeCoppaData = 1803,
			ProfileFailedToDeserializeDailyLoginData = 1804,
			ProfileFailedToDeserializeFlaggedEventsData = 1805,
			ProfileFailedToDeserializeHermesData = 1806,
			ProfileFailedToDeserializeLegoSetsData = 1807,
			ProfileFailedToDeserializeMinifigData = 1808,
			ProfileFailedToDeserializePlayerInventoryData = 1809,
			ProfileFailedToDeserializeProfileSettingsData = 1810,
			ProfileFailedToDeserializeProfileFieldsData = 1811,
			ProfileFailedToDeserializeStatisticsData = 1812,
			ProfileFailedToDeserializeRefreshableItemsData = 1813,
			ProfileFailedToDeserializeSharedMinifigProfileData = 1814,
			ProfileFailedToDeserializeStoreData = 1815,
			ProfileFailedToDeserializeTimerData = 1816,
			MinifigDataFailedToDeserializeGrowth = 1817,
			ProfileFailedToFindMinifigItem = 1818,
			ProfileFailedToFindLegoSetItem = 1819,
			MinifigGrowthFailedToDeserializeGear = 1820,
			MinifigProfileDataFailedToDeserializeMinifigData = 1821,
			LegoSetsProfileDataDeserializeFailedToDeserializeLegoSet = 1822,
			LegoSetsProfileDataDeserializeFailedToParseSlotSizeFromString = 1823,
			BattleTeamProfileDataDeserializeFailedToDeserializeMinifigDataInPVPTeam = 1824,
			MinifigProfileDataFailedToFindMinifig = 1825,
			ChapterCompletionDataDeserializeFailedToDeserializeNodeData = 1826,
			CampaignProfileDataDeserializeFailedToDeserializeChapterCompletionData = 1827,
			DailyLoginDataDeserializeFailedToDeserializeLoginItem = 1828,
			AchievementsIdNotFound = 1829,
			RefreshableItemProfileDataDeserializeFailedToDeserializeRefreshableItem = 1830,
			MinifigProfileDataUpgradeAbilityRankLowerThanExistingRank = 1831,
			MinifigProfileDataUpgradeGearLevelGearNotComplete = 1832,
			ProfileFieldsCalculateLevelFailedToFindExperienceRequirement = 1833,
			ProfileProcessRewardsFailedToProcessLevelUpRewards = 1834,
			ProfileProcessLevelUpRewardsFailedToCalculateLevel = 1835,
			ProfileProcessLevelupRewardsNoRewardsFoundForLevel = 1836,
			ProfileAddRewardsAndProcessFailedToProcessLevelUpRewards = 1837,
			ProfileFieldsFailedToFindAnyNamePrefixes = 1838,
			ProfileFieldsFailedToFindAnyNameRoots = 1839,
			ProfileFieldsFailedToFindAnyNameSuffixes = 1840,

			SharedMinifigMarshalSourceDeleteDataFailedToClearIds = 1841,
			SharedMinifigMarshalSourceFailedToStoreMinifigData = 1842,
			SharedMinifigMarshalDestinationFailedToSaveProfile = 1843,
			SharedMinifigMarshalDestinationFailedToProcessMarshalStorage = 1844,
			SharedMinifigMarshalDestinationFailedToSendAwardMessage = 1845,
			SharedMinifigProfileDataProcessMarshalStorageFailedToDeserializeSharedMinifigData = 1846,
			InvalidMinifigProfileData = 1847,
			FailedToMarshalMercuryGifts = 1848,
			FailedToProcessMercuryGifts = 1849,

			//Player Inventory
			PlayerInventoryCouldNotFindItemType = 2100,
			PlayerInventoryNotEnoughItems = 2101,
			PlayerInventoryFailedToConsumeEnergy = 2102,

			//OlympusService
			OlympusSystemFailedToFindPvpOsirisEvent = 2200,
			OlympusSystemFailedToRegisterTransmissionHandler = 2201,
			OlympusSystemFailedToDeserializeLeaderboard = 2202,
			OlympusSystemFailedToDeserializeLeaderboardEntry = 2203,
			OlympusSystemFailedToFindUserById = 2204,
			OlympusSystemFailedToFindMyEntry = 2205,
			RankLeaderboardEntryCustomAttributesFoundInvalidVersion = 2206,
			RankLeaderboardEntryFailedToDeserializeCustomAttributes = 2207,
			OlympusSystemFailedRegisterToRankLeaderboard = 2208,
			OlympusSystemFailedToUpdateOsirisProfileData = 2209,
			OlympusSystemFailedToGetPvpTeam = 2210,

			//GameVerificationService
			GameVerificationSystemFailedToRegisterTransmissionHandler = 2300,
			GameVerificationSystemFailedToCompleteFlaggedEvent = 2301,
			GameVerificationSystemUnlockMinifigFailedToFindMinifigItem = 2302,
			GameVerificationSystemUnlockMinifigAlreadyUnlocked = 2303,
			GameVerificationSystemUnlockMinifigFailedToConsumeShartCost = 2304,
			GameVerificationSystemUnlockMinifigFailedToConsumeSoftCurrency = 2305,
			GameVerificationSystemFailedToRankUpMinifig = 2306,
			GameVerificationSystemRankUpMinifigFailedToConsumeShartCost = 2307,
			GameVerificationSystemRankUpMinifigFailedToConsumeSoftCurrency = 2308,
			GameVerificationSystemUnlockLegoSetAlreadyUnlocked = 2309,
			GameVerificationSystemUnlockLegoSetFailedToConsumeSoftCurrency = 2310,
			GameVerificationSystemUnlockLegoSetFailedToFindLegoSet = 2311,
			GameVerificationSystemUnlockLegoSetFailedToConsumeCost = 2312,
			GameVerificationSystemRankUpLegoSetFailedToRankUpLegoSet = 2313,
			GameVerificationSystemRankUpLegoSetFailedToConsumeCost = 2314,
			GameVerificationSystemStartBattleFailedToConsumeCost = 2315,
			GameVerificationSystemLootBattleFailedToConsumeCost = 2316,
			GameVerificationSystemRefreshEnergyFailedCoppaHitRefreshLimit = 2317,
			GameVerificationSystemRefreshEnergyFailedToConsumeCost = 2318,
			GameVerificationSystemRefreshStoreFailedToConsumeCost = 2319,
			GameVerificationSystemRefreshStoreFailedCoppaHitRefreshLimit = 2320,
			GameVerificationSystemPurchaseItemFailedToConsumeCost = 2321,
			GameVerificationSystemLevelUpMinifigFailedToFindMinifig = 2322,
			GameVerificationSystemLevelUpMinifigFailedToConsumeMinifigXp = 2323,
			GameVerificationSystemLevelUpMinifigFailedToConsumeSoftCurrency = 2324,
			GameVerificationSystemClaimAchievementFailed = 2325,
			GameVerificationSystemCheatResetProfileFailedToLoadProfile = 2326,
			GameVerificationSystemCheatResetProfileFailedToDeserializeProfile = 2327,
			GameVerificationSystemCheatResetProfileFailedToSetNewProfile = 2328,
			GameVerificationSystemHandleEquipMinifigGearTransmissionFailedToSetMinifigGearSlot = 2329,
			GameVerificationSystemHandleEquipMinifigGearTransmissionFailedToConsumeGearItem = 2330,
			GameVerificationSystemHandleUpgradeMinifigAbilityTransmissionFailedToUpgradeMinifigAbility = 2331,
			GameVerificationSystemHandleUpgradeMinifigAbilityTransmissionFailedToConsumeCost = 2332,
			GameVerificationSystemHandleCombineMinifigGearTransmissionFailedToUpgradeGearLevel = 2333,
			GameVerificationSystemHandleCompleteBattleTransmissionFailedToProcessRewards = 2334,
			GameVerificationSystemHandleLootBattleTransmissionFailedToProcessRewards = 2335,
			GameVerificationSystemHandlePurchaseItemFailedToProcessRewards = 2336,
			GameVerificationSystemHandleActivityCompletedFailedToProcessRewards = 2337,
			GameVerificationSystemInitializeFailedToInitializeTransmissionHandler = 2338,
			GameVerificationSystemFailedToUpdatePeriodicEnergyTimer = 2339,
			GameVerificationSystemFailedToCalculateLevel = 2340,
			GameVerificationSystemFailedToUpdateFreeEnergyExpiration = 2341,
			GameVerificationSystemFailedToGetMaxEnergy = 2342,
			GameVerificationSystemInvalidMinifigSlot = 2343,
			GameVerificationSystemUpdatePlayerSharedMinifigUsageFailedToRetrieveMinifigData = 2344,
			GameVerificationSystemUpdatePlayerSharedMinifigUsageFailedToStoreMinifigData = 2345,
			GameVerificationSystemFailedToSetupEnergyRefreshTimer = 2346,
			GameVerificationSystemFailedToSetupBinEnergyRefreshTimer = 2347,
			GameVerificationSystemFailedToSetupFreeEnergyTimer = 2348,
			GameVerificationSystemFailedToSetupFreeBinEnergyTimer = 2349,
			GameVerificationSystemFailedToSetupDailyRefreshTimer = 2350,
			GameVerificationSystemFailedToSetupCoppaEnergyRefreshTimer = 2351,
			GameVerificationSystemFailedToSetupCoppaStoreRefreshTimer = 2352,
			GameVerificationSystemFailedToSetupFreeBlindBagTimer = 2353,
			GameTransmissionHandlerSelectedOpponentNotInCache = 2354,
			GameTransmissionHandlerFailedToFindOpponentsEntryInLeaderboard = 2355,
			GameTransmissionHandlerFailedToLockOpponent = 2356,
			GameTransmissionHandlerFailedToUnlockOpponent = 2357,
			GameVerificationSystemFailedToRetrieveTimezoneOffset = 2358,
			GameTransmissionHandlerFailedToUpdatePvpTeamForEntry = 2359,
			GameVerificationSystemFailedToCheckForPendingTransactions = 2360,
			GameVerificationSystemFailedToSetupPvpBattleAttemptsTimer = 2361,
			GameVerificationSystemFailedToSetupPvpAttemptCooldownTimer = 2362,
			GameVerificationSystemFailedToSetupStoreTimers = 2363,
			GameVerificationSystemFailedToRetrieveOfflineItem = 2364,
			GameVerificationSystemRefreshPvpAttemptCooldownFailedToConsumeCost = 2365,
			GameVerificationSystemRefreshArenaFailedToConsumeCost = 2366,
			GameVerificationSystemFailedToSetupEnergyPurchaseRefreshPriceResetTimer = 2367,
			GameVerificationSystemFailedToClearStore = 2368,
			GameVerificationSystemFailedToRegenerateStore = 2369,
			GameVerificationSystemFailedStoreDoesntExist = 2370,
			GameVerificationSystemFailedStoreSeedNotInitialized = 2371,
			GameVerificationSystemFailedSlotDoesntExist = 2372,
			GameVerificationSystemFailedSlotAlreadyPurchased = 2373,
			GameVerificationSystemFailedItemPurchaseRequestMismatch = 2374,
			GameVerificationSystemFailedItemPurchaseNotEnoughCurrency = 2375,
			GameVerificationSystemFailedItemPurchaseFailedToConsumeCurrency = 2376,
			GameVerificationSystemFailedItemPurchaseFailedToOpenGacahabox = 2377,
			GameVerificationSystemFailedItemPurchaseFailedToGetLootFromTable = 2378,
			GameVerificationSystemFailedNoChanges = 2379,
			GameVerificationSystemFailedToInitializeTimers = 2380,
			GameVerificationSystemFailedNoTransactionFound = 2381,

			//AuthService
			AuthSystemRefreshAccessTokenFailedToAuthorize = 2500,
			AuthSystemInitializeFailedToRefreshAccessToken = 2501,
			AuthSystemFailedToRegisterTransmissionHandler = 2502,

			//TimeCheckerService
			TimeCheckerStartFailedToExecuteCallback = 2503,
			TimeCheckerFailedToExecuteCallback = 2504,
		};

		/// <summary>
		/// Looks the component up on the world on every access instead of caching it, so it returns
		/// whatever GetGlobalComponent yields at that moment.
		/// </summary>
		public static TorNetServerManager Instance {
			get {
				return GameApplication.Instance.World.GetGlobalComponent<TorNetServerManager>();
			}
		}

		/// <summary>
		/// Copied into config.ServerType only by the first Init. Later restarts reuse that same
		/// config, so changing this field afterwards affects no connection.
		/// </summary>
		private string kServerType = "server_36";
		/// <summary>
		/// ConnectionType is likewise read once, when the first Init copies it into the config.
		/// Assigning it later does not reach the restart path or the reconnect after ShutDown.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public OnlineConfig.ConnectionTypeEnum ConnectionType { get; set; }= OnlineConfig.ConnectionTypeEnum.QuickLaunch;

		/// <summary>
		/// Null until the first Init. The field has the same name as its type, so expressions such
		/// as ClientServerInterface.State resolve to the nested type, which C# allows when a member
		/// and its type share a name.
		/// </summary>
		private ClientServerInterface ClientServerInterface = null;

		/// <summary>
		/// Re-raised with the interface's own event args. It fires before CurrentState is assigned,
		/// so subscribers that read CurrentState still see the previous state and must use
		/// e.NewState for the new one.
		/// </summary>
		public event EventHandler<StateChangedEventArgs> StateChangedEvent;
		/// <summary>
		/// Starts Initial and is changed only by the interface's StateChangedEvent.
		/// SendTransmissionToGameServer treats only ShutDown as disconnected.
		/// </summary>
		public ClientServerInterface.State CurrentState { get; private set; } = ClientServerInterface.State.Initial;
		/// <summary>
		/// This class only ever sets it to true, on each transition to ShutDown. Nothing here
		/// resets it.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public bool HasDisconected { get; set; } = false;

		/// <summary>
		/// Built once by the first Init and reused by every later StartUp, including the automatic
		/// restart after ShutDown. It is null before the first Init, which is why ClientID is
		/// null-conditional.
		/// </summary>
		private OnlineConfig config = null;
		/// <summary>
		/// Captured from GaiaSystem during the first Init. It is then passed as three separate
		/// arguments of CreateBasicOnlineConfig, so it identifies the client in several config
		/// fields at once.
		/// </summary>
		private string mCredential = string.Empty;

		/// <summary>
		/// One reused popup instance. mPushedDisconnectedPopup records whether this class has
		/// pushed it, so it is pushed at most once per disconnect and popped when the state returns
		/// to Running.
		/// </summary>
		private ConnectionLostPopupController mDisconnectedPopup = new ConnectionLostPopupController();
		private bool mPushedDisconnectedPopup = false;

		/// <summary>
		/// Pending requests keyed by the ID of the DataTransmission they were posted with. An entry
		/// leaves the map after its callback runs, either on a matching response or in
		/// ClearTransmissions. Both places that add entries use the indexer, so a repeated ID
		/// replaces the earlier callback instead of throwing.
		/// </summary>
		private Dictionary<uint, Action<JToken, ResponseCodes>> TransmissionIdToTaskMap = new Dictionary<uint, Action<JToken, ResponseCodes>>();

		/// <summary>
		/// Started by the first Init. OnUpdate stops it once more than five minutes have passed,
		/// awaits one status poll and then restarts it. Because it is stopped while the poll is
		/// awaited, later frames cannot begin a second poll.
		/// </summary>
		private System.Diagnostics.Stopwatch mEveTimer = new System.Diagnostics.Stopwatch();
		/// <summary>
		/// Starts as an empty JObject, so ParseMaintenanceMessageJson treats it as not loaded yet.
		/// Once it holds values, the file is never read again.
		/// </summary>
		private JObject mMaintenanceMessageJson = new JObject();
		/// <summary>
		/// The last status OnUpdate acted on. A polled status only counts as new when it differs
		/// from this string, so the same status seen on several polls triggers its state change
		/// once.
		/// </summary>
		public string LastShownMaintenancePopup = string.Empty;

		/// <summary>
		/// Replaced on game_init when a guild object is present, and on guild_init.
		/// PromoteClanMember and DemoteClanMember read its GroupId, so it must be set before either
		/// is called.
		/// </summary>
		public GuildData MyGuildData = null;
		public OsirisProfileData CachedOsirisProfileData = null;

		public PvpOpponentData PvpEnemyTeamData { get; set; }= null;
		/// <summary>
		/// MyRankForPVPFight and CachedTournamentRewards are written here only by
		/// GetOpponentsFromLeaderboard, and only when that request succeeds. PvpEnemyTeamData and
		/// OpponentsRankPVPFight are not assigned in this class.
		/// </summary>
		public int MyRankForPVPFight = 0;
		public int OpponentsRankPVPFight = 0;
		public TournamentRewards CachedTournamentRewards = new TournamentRewards();

		[Ixtarex.Templates.TemplateIgnore(true)]
		public string Credential { 
			get {
				return mCredential;
			}
			set {
				
			}
		}

		/// <summary>
		/// Null until the first Init has built config, because of the null-conditional access.
		/// GetEveStatus puts this value into its request path.
		/// </summary>
		public string ClientID{
			get{
				return config?.ClientId;
			}
		}

		/// <summary>
		/// Non-null only while a shutdown started through ShutDown is waiting for its state event.
		/// Callers that arrive during that wait all get the same task.
		/// </summary>
		TaskCompletionSource<object> mShutdownTaskCompletionSource = null;
		/// <summary>
		/// Returns a task that completes once the interface reports Initial or ShutDown. If there is
		/// no interface, or it is already Initial or ShutDown, the returned task is already complete.
		/// </summary>
		public Task ShutDown()
		{
			if (ClientServerInterface == null)
			{
				return Task.CompletedTask;
			}

			if (CurrentState == ClientServerInterface.State.Initial || CurrentState == ClientServerInterface.State.ShutDown)
			{
				return Task.CompletedTask;
			}

			// A shutdown is already in progress: hand back its task instead of calling ShutDown on
			// the interface a second time.
			if (mShutdownTaskCompletionSource != null)
			{
				return mShutdownTaskCompletionSource.Task;
			}

			mShutdownTaskCompletionSource = new TaskCompletionSource<object>();
			ClientServerInterface.ShutDown(true);
			// Pending requests are failed with ClientDisconnected here, at once, rather than when
			// the state event arrives, so their awaiting callers resume straight away.
			ClearTransmissions();

			// Local handler that ignores every state except Initial and ShutDown, then
			// unsubscribes itself, completes the shared task and clears the field so the next
			// ShutDown starts a fresh cycle. The manager's own state handler still calls StartUp
			// on ShutDown, so a completed task does not mean the connection stays down.
			void OnDisconnect (object sender, StateChangedEventArgs args)
			{
				if (args.NewState == ClientServerInterface.State.Initial || args.NewState == ClientServerInterface.State.ShutDown)
				{
					ClientServerInterface.StateChangedEvent -= OnDisconnect;
					mShutdownTaskCompletionSource.TrySetResult(null);
					mShutdownTaskCompletionSource = null;
				}
			}

			ClientServerInterface.StateChangedEvent += OnDisconnect;

			return mShutdownTaskCompletionSource.Task;
		}

		/// <summary>
		/// Fails every pending request with ClientDisconnected. Entries are taken one at a time and
		/// removed only after their callback returns, so an entry that a callback adds while the
		/// loop runs is failed as well. The "{}" argument reaches callbacks through JToken's
		/// implicit conversion from string, as a string value, not an empty object.
		/// </summary>
		private void ClearTransmissions()
		{
			while (TransmissionIdToTaskMap.Count > 0)
			{
				var firstElement = TransmissionIdToTaskMap.ElementAt(0);
				firstElement.Value("{}", ResponseCodes.ClientDisconnected);
				TransmissionIdToTaskMap.Remove(firstElement.Key);
			}

			TransmissionIdToTaskMap.Clear();
		}

		/// <summary>
		/// An async void override, so the frame loop does not wait for it. When the status poll is
		/// awaited, this call returns to the caller and later frames keep running, including the
		/// interface update, while the poll is pending.
		/// </summary>
		public override async void OnUpdate()
		{
			base.OnUpdate();

			var serverTimeManager = ServerTimeManager.GetInstance();

			// ServerTimeManager is initialized from the serv_time field of game_init. Until that
			// message arrives, TimeCheckerManager receives no updates.
			if (serverTimeManager.IsInitialized)
			{
				var serverTime = serverTimeManager.GetCurrentTime();
				Game.TimeCheckerManager.Instance.Update(serverTime);
			}

			

			if (ClientServerInterface != null)
			{
				// Advances the interface once per frame. The state-change and receive events
				// handled by this class come from the interface.
				ClientServerInterface.Update(System.TimeSpan.FromMilliseconds(World.DeltaTime.Milliseconds));
				
				// Example: the timer was restarted by Init. On the first frame after more than
				// five minutes have elapsed it is stopped, one poll runs, and after the poll
				// returns it restarts from zero. Polls are therefore about five minutes plus the
				// poll's own duration apart.
				if(mEveTimer.IsRunning && mEveTimer.Elapsed.TotalMinutes > 5)
				{
					mEveTimer.Stop();

					var result = await GetEveStatus();

					var responseCode = result.Item1;
					var eveStatus = result.Item2;

					// Forbidden is accepted alongside OK because GetEveStatus parses the body for
					// both. A "none" status is ignored, and so is any failed poll, since failures
					// come back as RequestTimeout with an empty status.
					if ((responseCode == HttpStatusCode.OK || responseCode == HttpStatusCode.Forbidden) && eveStatus != "none")
					{
						if (LastShownMaintenancePopup != eveStatus)
						{
							LastShownMaintenancePopup = eveStatus;

							// Only these two statuses clear the state stack and move to
							// GSTownSquare. Any other new status is still stored in
							// LastShownMaintenancePopup but causes no transition here.
							if (eveStatus == "maintenance_block" || eveStatus == "upgrade_required")
							{
								GameStateManager.Instance.ClearStates();
								
								GSTransition transition = GSTransition.Create( GameStateManager.Component.GameObject, new GSTownSquare());
								
								GameStateManager.Instance.SetCurrentState( transition );
							}
						}
						
					}

					// Reached for every completed poll, whether or not a status was acted on, so
					// polling continues at the same interval.
					mEveTimer.Restart();
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnStop();

			// Shuts the interface down without creating a shutdown task and without calling
			// ClearTransmissions directly. Pending requests are failed only if the resulting
			// ShutDown state event reaches the handler below.
			if (ClientServerInterface != null)
			{
				ClientServerInterface.ShutDown(true);
			}
		}

		/// <summary>
		/// The first call builds the interface, config and event subscriptions. Later calls only
		/// restart with the saved config, and only while Initial or ShutDown. In any other state they
		/// do nothing.
		/// </summary>
		public void Init()
		{
			// Loaded before anything else so the maintenance texts are available even if the
			// connection never starts. The parse is skipped once the JSON holds values.
			ParseMaintenanceMessageJson("Config/maintenance_message.json");

			if (ClientServerInterface == null)
			{
				// The interface receives GetServiceUrl and EncryptToken as delegates, so service
				// URL lookup and token encryption for the connection go through this class.
				ClientServerInterface = new ClientServerInterface(GetServiceUrl, EncryptToken, ClientServerInterface.OperationMode.Online);
                LogUtils.Info("[TorNetMgr] Gaia Init Received. Starting TorNet");
                mCredential = OizysManager.GetSystem<GaiaSystem>().GetCredential();
                Crashlytics.Instance?.SetString(mCredential, "credential");

                var displayString = OizysManager.GetSystem<GaiaSystem>().GetCredentialDetail(GaiaSystem.Credentials.ANONYMOUS, GaiaSystem.CredentialDetail.USERNAME);
				var dataCenter = OizysManager.GetSystem<GaiaSystem>().GetDataCenter();
				var clientId = OizysManager.Instance.CreationSettings.GetGameConfig().ClientID;
				
				// The same credential fills three of the config's arguments, and the display
				// string comes from the anonymous credential's username detail.
				config = OnlineConfig.CreateBasicOnlineConfig(clientId, dataCenter, Credential, displayString, Credential, Credential);
				config.ConnectionType = ConnectionType;
				config.ServerType = kServerType;

				var loginData = new JObject();
				// tzoff is the local base UTC offset in whole minutes: UTC+5:30 gives 330 and
				// UTC-8 gives -480. BaseUtcOffset excludes daylight saving, so the standard offset
				// is sent even while daylight time is in effect.
				loginData.Add("tzoff", (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);
				// ctry is the country code from OnlineLibsUtilsSystem, and toc_ver is the DLC
				// bundle version. All three keys are serialized into config.CustomLoginData as one
				// compact JSON string.
				loginData.Add("ctry", OizysManager.GetSystem<OnlineLibsUtilsSystem>().GetCountryCodeWithCoppaOverride());
				loginData.Add("toc_ver", DLCManager.Instance.BundleVersion);

				config.CustomLoginData = Json.ToCompactString(loginData);

				// Both handlers are attached before StartUp, so every state change and
				// transmission from the start-up onward reaches them. They are attached only here,
				// once, together with the interface's creation.
				ClientServerInterface.ReceivedTransmissionsEvent += this.ClientServerInterface_ReceivedTransmissionsEvent;
				ClientServerInterface.StateChangedEvent += this.ClientServerInterface_StateChangedEvent;
				ClientServerInterface.StartUp(config);

				// The status poll timer is started only on this first path, so restarts do not
				// reset the polling interval.
				mEveTimer.Restart();
			}
			else if (CurrentState == ClientServerInterface.State.Initial || CurrentState == ClientServerInterface.State.ShutDown)
			{
				// Restart path. It reuses the first config unchanged, so ConnectionType,
				// kServerType, the credential and the login data keep the values they had at the
				// first Init.
				ClientServerInterface.StartUp(config);
			}
		}

		private void ClientServerInterface_StateChangedEvent(object sender, StateChangedEventArgs e)
		{
			LogUtils.Info(string.Format("[TorNetMgr] State Changed. Prev: {0}, New: {1}", e.PreviousState, e.NewState));

			StateChangedEvent?.Invoke (this, e);
			CurrentState = e.NewState;

			// ShutDown triggers an automatic reconnect. Pending callbacks are failed with
			// ClientDisconnected, and StartUp reuses the config from the first Init.
			if (e.NewState == ClientServerInterface.State.ShutDown)
			{
				HasDisconected = true;
				// After Purge, the interface gets the pending requests failed and StartUp called
				// again within this same event, with no delay in between.
				ClientServerInterface.Purge();
				ClearTransmissions();
				ClientServerInterface.StartUp(config);
			}
			else if(e.NewState == ClientServerInterface.State.Running)
			{
				// Only pops the popup if this class pushed it. The flag is cleared either way, so
				// a later disconnect can push it again.
				if(mPushedDisconnectedPopup)
				{
					mDisconnectedPopup.PopIfTopmost(true);
					mPushedDisconnectedPopup = false;
				}
			}
		}

		/// <summary>
		/// Handles each batch from the interface. Transmissions that are not DataTransmission are
		/// skipped. Each data payload is parsed as a JSON object and then routed either to a
		/// waiting callback, when the Response flag is set, or to the action dispatch.
		/// </summary>
		private void ClientServerInterface_ReceivedTransmissionsEvent(object sender, ReceivedTransmissionsEventArgs e)
		{
			foreach (Transmission transmission in e.Transmissions)
			{
				if (transmission is DataTransmission)
				{
					var dataTransmission = transmission as DataTransmission;

					dataTransmission.ReadString(out string data);
					// JObject.Parse accepts only a JSON object. A parse exception leaves this
					// handler, so the remaining transmissions in the same batch are not processed.
					var takeOutCallback = JObject.Parse(data);

					if (dataTransmission.IsFlagSet(Transmission.TransmissionFlags.Response))
					{
						// Responses are matched by the ID of the transmission the request was
						// posted with. The callback gets the "data" token, which is null when the
						// key is absent, and the result code. The map entry is removed only after
						// the callback returns.
						if (TransmissionIdToTaskMap.TryGetValue(transmission.ID, out Action<JToken, ResponseCodes> callback))
						{
							JToken responseData = takeOutCallback["data"];
							callback(responseData, (ResponseCodes)takeOutCallback.SafeGetInt("result", (int)ResponseCodes.NoResultFoundInResponse));
							TransmissionIdToTaskMap.Remove(transmission.ID);
						}
						else
						{
							// Reached, for example, when a reply arrives after ClearTransmissions
							// has already failed and removed its request.
							LogUtils.Error("Could not find Request for Response " + data + " from server");
						}
					}
					else
					{
						// Messages without an action, or with one not listed below, are dropped
						// without logging.
						var action = takeOutCallback.SafeGetString("action", "");

						if (!string.IsNullOrEmpty(action))
						{
							// The server asks for a config refresh. The client answers with its
							// own apply_config request. Its reply comes back through the Response
							// branch above, where a Success result stores the returned data as the
							// Hestia config and then calls GetAllStoreConfigsAsync(true) without
							// awaiting it.
							if(action == "serv_req_update_config")
							{
								var applyConfigTransmission = new JObject();
								applyConfigTransmission.Add("action", "apply_config");

								var transmissionToSend = new DataTransmission();
								transmissionToSend.WriteString(Json.ToCompactString(applyConfigTransmission));

								Action<JToken, TorNetServerManager.ResponseCodes> newCallback = delegate (JToken responseData, TorNetServerManager.ResponseCodes code) {
									if (code == TorNetServerManager.ResponseCodes.Success)
									{
										
										var hestiaConfig = Json.ToCompactString(responseData);
										OizysManager.GetSystem<OnlineFrameworkSystem>().SetHestiaConfig(hestiaConfig);

										Game.Components.StoreManagerComponent.Instance.GetAllStoreConfigsAsync(true);
									}
									else
									{
										LogUtils.Info(string.Format("Error applying Hestia Config on Server: {0}", code));
									}
								};

								// The callback is stored with the indexer before posting, and the
								// post result is not checked. The entry therefore stays until a
								// matching response or ClearTransmissions removes it, even when
								// the interface is null or the post is rejected.
								TransmissionIdToTaskMap[transmissionToSend.ID] = newCallback;
								ClientServerInterface?.PostTransmission(transmissionToSend);

							}
							else if(action == "game_init")
							{
								// The data must be a non-empty object. After that, hestia,
								// serv_time and profile are read without null checks, while guild
								// and stores are each optional.
								var data_dict = takeOutCallback["data"] as JObject;

								if (data_dict == null || data_dict.Count == 0)
								{
									LogUtils.Error("[TorNetMgr] init arrived with no data");
								}
								else
								{
									var hestiaData = (JObject)data_dict["hestia"];
									var hestiaConfig = Json.ToCompactString(hestiaData);
									OizysManager.GetSystem<OnlineFrameworkSystem>().SetHestiaConfig(hestiaConfig);

									var guildData = (JObject)data_dict["guild"];

									if (guildData != null)
									{
										MyGuildData = new GuildData();
										MyGuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(guildData));
									}

									// If StoreManagerComponent.Instance is null, the stores are
									// skipped and the store manager is not marked initialized.
									var storeData = (JArray)data_dict["stores"];

									if (storeData != null)
									{
										var storeManager = Game.Components.StoreManagerComponent.Instance;
										if (storeManager != null)
										{
											// Each store config is deserialized separately, so one
											// bad entry is logged and skipped without losing the
											// others. SetStoreInitialized(true) runs after the
											// loop even if every entry failed.
											foreach(var store in storeData)
											{
												try
												{
													// This local config holds a StoreConfig and hides
													// the OnlineConfig field of the same name within
													// this block.
													var config = store.ToObject< Game.Components.StoreConfig >();
													storeManager.SetStoreConfig( config );
												}
												catch(Exception ex)
												{
													LogUtils.Error( ex.Message + "\nCould not deserialize StoreConfig!\n\n" + store.ToString() );
												}
											}
											
											
											storeManager.SetStoreInitialized( true );
										}
									}

									// serv_time is Unix seconds. For example, 90061 becomes one
									// day, one hour, one minute and one second after the epoch.
									// DateTimeOffset.DateTime yields an Unspecified kind, so the
									// next line marks the value as UTC before ServerTimeManager
									// receives it.
									var serverTime = DateTimeOffset.FromUnixTimeSeconds(((long)data_dict["serv_time"])).DateTime;
									serverTime = DateTime.SpecifyKind(serverTime, DateTimeKind.Utc);
                                    
									ServerTimeManager.GetInstance().Initialize(serverTime);

									var profile = (JObject)data_dict["profile"];
									// The profile is deserialized last, after Hestia config,
									// guild, stores and server time have been set.
									PlayerProfile.Instance.Deserialize(profile);
								}

								// Logged whether or not the data was usable, so this line alone
								// does not show that the profile loaded.
								LogUtils.Info("[TorNetMgr] LoadProfile Transmission Received");
							}
							else if(action == "guild_init")
							{
								// A non-empty payload replaces MyGuildData wholesale. An empty or
								// missing one is only logged, and the previous guild data stays in
								// place.
								var data_dict = takeOutCallback["data"] as JObject;

								if (data_dict == null || data_dict.Count == 0)
								{
									LogUtils.Error("Osiris initialization errored with no data.");
								}
								else
								{
									MyGuildData = new GuildData();
									MyGuildData.PopulateFromGuildServerData(GuildServerData.Deserialize(data_dict));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared request path. It builds {"action": action, "data": data}, leaving out data when
		/// it is null, and posts it. The returned task completes when the matching response arrives
		/// or ClearTransmissions fails it. When sending is not possible, the task is already
		/// complete and carries a local code instead of throwing.
		/// </summary>
		private Task<TResponseType> SendTransmissionToGameServer<TResponseType>(string action, JObject data = null) where TResponseType: TorNetResponse, new()
		{
			// Only ShutDown fails immediately. In other non-Running states the post is still
			// attempted.
			if (CurrentState == ClientServerInterface.State.ShutDown)
			{
				var errorResponse = new TResponseType();
				errorResponse.ResponseCode = ResponseCodes.ClientDisconnected;
				return Task.FromResult(errorResponse);
			}

			var requestObject = new JObject();
			requestObject.Add("action", action);
			if (data != null)
			{
				requestObject.Add("data", data);
			}

			var transmissionToSend = new DataTransmission();
			transmissionToSend.WriteString(Json.ToCompactString(requestObject));

			// Before the first Init the interface is null, and a rejected post counts the same
			// way. Both complete at once with PostTransmissionFailed and store no callback.
			if (ClientServerInterface == null || !ClientServerInterface.PostTransmission(transmissionToSend))
			{
				var errorResponse = new TResponseType();
				errorResponse.ResponseCode = ResponseCodes.PostTransmissionFailed;
				return Task.FromResult(errorResponse);
			}
			else
			{
				// The response object is created and parsed only when a reply or a disconnect
				// arrives, and SetResult runs inside whichever of the two delivers it.
				var taskCompleter = new TaskCompletionSource<TResponseType>();
				
				Action<JToken, ResponseCodes> handleToSave = (responseData, responseCode) =>
				{
					
					
					var response = new TResponseType();
					// Parse receives the raw data token and the code. On a disconnect, the token
					// is the string value passed in by ClearTransmissions.
					response.Parse(responseData, responseCode);
                    

					taskCompleter.SetResult(response);
				};
				// Stored only after the post succeeded, under the ID of the DataTransmission
				// created above.
				TransmissionIdToTaskMap[transmissionToSend.ID] = handleToSave;

				return taskCompleter.Task;
			}
		}

		/// <summary>
		/// Each wrapper from here on only shapes an action string and a payload for
		/// SendTransmissionToGameServer. The generic response type decides how the reply is parsed.
		/// </summary>
		public Task<SearchGuildsResponse> SearchGuilds()
		{
			return SendTransmissionToGameServer<SearchGuildsResponse>("search_clans");
		}

		/// <summary>
		/// The parameters are unsigned, so negative counts cannot be sent. Omitted arguments send
		/// an empty keyword string, a minimum member count of 1, an awesomeness of 1 and the
		/// country code "ca".
		/// </summary>
		public Task<AdvancedSearchGuildsResponse> AdvancedGuildSearch(string keywords = "", uint minimumMemberCount = 1, uint awesomeness = 1, string countryCode = "ca")
		{
			var dataContainer = new JObject();
			dataContainer.Add("keywords", keywords);
			dataContainer.Add("member_count", minimumMemberCount);
			dataContainer.Add("awesomeness", awesomeness);
			dataContainer.Add("country_code", countryCode);

			return SendTransmissionToGameServer<AdvancedSearchGuildsResponse>("search_clans_keyword", dataContainer);
		}

		public Task<JoinGuildResponse> JoinGuild(string groupId)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", groupId);

			return SendTransmissionToGameServer<JoinGuildResponse>("join_clan", dataContainer);
		}

		public Task<LeaveGuildResponse> LeaveGuild()
		{
			return SendTransmissionToGameServer<LeaveGuildResponse>("leave_clan");
		}

		public Task<CreateGuildResponse> CreateGuild(GuildServerData clanInfo)
		{
			return SendTransmissionToGameServer<CreateGuildResponse>("create_clan", clanInfo.Serialize());
		}

		/// <summary>
		/// Needs MyGuildData to be set, because its GroupId is sent as "id". The credentials are
		/// sent as a JSON array in list order.
		/// </summary>
		public Task<PromoteClanMemberResponse> PromoteClanMember(System.Collections.Generic.List<string> creds)
		{
			var dataContainer = new JObject();
			dataContainer.Add("credentials", new JArray(creds));
			dataContainer.Add("id", MyGuildData.GroupId);
			
			return SendTransmissionToGameServer<PromoteClanMemberResponse>("promote_member", dataContainer);
		}

		public Task<DemoteClanMemberResponse> DemoteClanMember(System.Collections.Generic.List<string> creds)
		{
			var dataContainer = new JObject();
			dataContainer.Add("credentials", new JArray(creds));
			dataContainer.Add("id", MyGuildData.GroupId);
			
			return SendTransmissionToGameServer<DemoteClanMemberResponse>("demote_member", dataContainer);
		}

		public Task<AddSharedMinifigResponse> AddSharedMinifig(string group_id, string category, MinifigData minifigData)
		{
			var dataContainer = new JObject();
			dataContainer.Add("category", category);
			// The minifig data is serialized with JObject.FromObject, so the JSON shape follows
			// Json.NET's default serialization of MinifigData.
			dataContainer.Add("minifigData", JObject.FromObject(minifigData));
			
			return SendTransmissionToGameServer<AddSharedMinifigResponse>("add_shared_minifig", dataContainer);
		}

		/// <summary>
		/// The three inbox calls send the same payload, {"id": messageId}, and differ only in
		/// action name and response type.
		/// </summary>
		public Task<MarkInboxMessageAsReadResponse> MarkInboxMessageAsRead(string messageId)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", messageId);

			return SendTransmissionToGameServer<MarkInboxMessageAsReadResponse>("mark_message_as_read", dataContainer);
		}

		public Task<DeleteInboxMessageResponse> DeleteInboxMessage(string messageId)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", messageId);

			return SendTransmissionToGameServer<DeleteInboxMessageResponse>("delete_inbox_message", dataContainer);
		}

		public Task<OpenInboxMessageResponse> OpenInboxMessage(string messageId)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", messageId);

			return SendTransmissionToGameServer<OpenInboxMessageResponse>("open_inbox_message", dataContainer);
		}

		public Task<RefreshInboxMessagesResponse> RefreshInboxMessages()
		{
			return SendTransmissionToGameServer<RefreshInboxMessagesResponse>("refresh_inbox_messages");
		}

		public Task<SelectPvpOpponentResponse> SelectPvpOpponent(string id)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", id);

			return SendTransmissionToGameServer<SelectPvpOpponentResponse>("sel_opp", dataContainer);
		}

		public Task<DeselectPvpOpponentResponse> DeselectPvpOpponent()
		{
			return SendTransmissionToGameServer<DeselectPvpOpponentResponse>("des_opp");
		}

		public Task<GetPvpOpponentsResponse> GetPvpOpponents()
		{
			return SendTransmissionToGameServer<GetPvpOpponentsResponse>("get_matches");
		}

		public Task<GVSCompleteAgeGateResponse> SendCompleteAgeGate(int age, string gender)
		{
			var dataContainer = new JObject();
			dataContainer.Add("age", age);
			dataContainer.Add("gender", gender);

			return SendTransmissionToGameServer<GVSCompleteAgeGateResponse>("gvs_cag", dataContainer);
		}

		/// <summary>
		/// enty and lese are sent only when non-blank. shmr is sent only together with shmi, so a
		/// guest role is dropped whenever the guest credential is blank. For example, a credential
		/// of "" with any role sends neither key.
		/// </summary>
		public Task<GVSStartBattleResponse> SendStartBattle(Campaign campaign, int energyCost, List<string> selectedMinifigs, string legoSetSelection, string guestMinifigCredential, string guestMinifigRole)
		{
			var dataContainer = new JObject();
			dataContainer.Add("enco", energyCost);
			dataContainer.Add("cmpn", campaign.CampaignId);
			dataContainer.Add("cmpi", campaign.CurrentChapterIndex);
			dataContainer.Add("semi", new JArray(selectedMinifigs));

			if (!String.IsNullOrWhiteSpace(campaign.EnergyUsed))
				dataContainer.Add("enty", campaign.EnergyUsed);

			if (!String.IsNullOrWhiteSpace(legoSetSelection))
				dataContainer.Add("lese", legoSetSelection);

			if(!string.IsNullOrWhiteSpace(guestMinifigCredential))
			{
				dataContainer.Add("shmi", guestMinifigCredential);
				dataContainer.Add("shmr", guestMinifigRole);
			}


			return SendTransmissionToGameServer<GVSStartBattleResponse>("gvs_sb", dataContainer);
		}

		public Task<GVSStartPvpBattleResponse> SendStartPvpBattle(List<string> selectedMinifigs, string legoSetSelection, bool isTutorial)
		{
			var dataContainer = new JObject();
			dataContainer.Add("semi", new JArray(selectedMinifigs));

			if (!String.IsNullOrWhiteSpace(legoSetSelection))
				dataContainer.Add("lese", legoSetSelection);

			dataContainer.Add("istu", isTutorial);

			return SendTransmissionToGameServer<GVSStartPvpBattleResponse>("gvs_sbpvp", dataContainer);
		}

		/// <summary>
		/// rwds is left out entirely when rewards is null, while an empty list sends an empty
		/// array. Each reward becomes an object with its Key under rwty and its ActualAmount under
		/// rwam.
		/// </summary>
		public Task<GVSCompleteBattleResponse> SendCompleteBattle(List<RewardInfo> rewards, Campaign campaign, int chapterIndex, BattleDefinition battle, int starRating, bool hasWon)
		{
			var dataContainer = new JObject();
			dataContainer.Add("cmpn", campaign.CampaignId);
			dataContainer.Add("chin", chapterIndex);
			dataContainer.Add("btnm", battle.TemplatePath);
			dataContainer.Add("strr", starRating);
			dataContainer.Add("bau", hasWon);

			var rewardsToClaim = new JArray();
			if (rewards != null)
			{
				foreach (RewardInfo reward in rewards)
				{
					JObject rewardToClaim = new JObject();
					rewardToClaim.Add("rwty", reward.Key);
					rewardToClaim.Add("rwam", reward.ActualAmount);

					rewardsToClaim.Add(rewardToClaim);
				}

				dataContainer.Add("rwds", rewardsToClaim);
			}

			return SendTransmissionToGameServer<GVSCompleteBattleResponse>("gvs_cb", dataContainer);
		}

		/// <summary>
		/// The array is always built, but it is attached only when rewards is non-null, so the
		/// payload may be an empty object.
		/// </summary>
		public Task<GVSCompleteTutorialBattleResponse> SendCompleteTutorialBattle(List<RewardInfo> rewards)
		{
			JObject dataContainer = new JObject();

			var rewardsToClaim = new JArray();
			if (rewards != null)
			{
				foreach (RewardInfo reward in rewards)
				{
					JObject rewardToClaim = new JObject();
					rewardToClaim.Add("rwty", reward.Key);
					rewardToClaim.Add("rwam", reward.ActualAmount);

					rewardsToClaim.Add(rewardToClaim);
				}

				dataContainer.Add("rwds", rewardsToClaim);
			}

			return SendTransmissionToGameServer<GVSCompleteTutorialBattleResponse>("gvs_ctb", dataContainer);
		}

		public Task<GVSCompletePvpBattleResponse> SendCompletePvpBattle(bool didWin, List<RewardInfo> rewards)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("bau", didWin);

			if (rewards != null)
			{
				var rewardsToClaim = new JArray();

				foreach (RewardInfo reward in rewards)
				{
					JObject rewardToClaim = new JObject();
					rewardToClaim.Add("rwty", reward.Key);
					rewardToClaim.Add("rwam", reward.ActualAmount);

					rewardsToClaim.Add(rewardToClaim);
				}

				dataContainer.Add("rwds", rewardsToClaim);
			}

			return SendTransmissionToGameServer<GVSCompletePvpBattleResponse>("gvs_cbpvp", dataContainer);
		}

		/// <summary>
		/// Unlike the battle calls, enty is sent here even when EnergyUsed is blank or null.
		/// </summary>
		public Task<GVSUnlockCampaignResponse> SendUnlockCampaign(Campaign campaign, int maxEnergyAmount)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("name", campaign.CampaignId);
			dataContainer.Add("enty", campaign.EnergyUsed);
			dataContainer.Add("meam", maxEnergyAmount);

			return SendTransmissionToGameServer<GVSUnlockCampaignResponse>("gvs_uc", dataContainer);
		}
		
		/// <summary>
		/// Reuses GVSUnlockCampaignResponse for the gvs_vc action and sends only the campaign id.
		/// </summary>
		public Task<GVSUnlockCampaignResponse> SendViewedCampaign(Campaign campaign)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("name", campaign.CampaignId);

			return SendTransmissionToGameServer<GVSUnlockCampaignResponse>("gvs_vc", dataContainer);
		}

		/// <summary>
		/// Expects a non-null rewards list. Unlike the complete-battle methods, it iterates the
		/// list without a null check and always sends rwds.
		/// </summary>
		public Task<GVSLootBattleResponse> SendLootBattle(
			Campaign campaign,
			string battleTemplatePath,
			int chapterIndex,
			int energyCost,
			List<RewardInfo> rewards)
		{
			var dataContainer = new JObject();
			dataContainer.Add("enco", energyCost);
			dataContainer.Add("cmpn", campaign.CampaignId);
			dataContainer.Add("cmpi", chapterIndex);
			dataContainer.Add("btnm", battleTemplatePath);

			if (!String.IsNullOrWhiteSpace(campaign.EnergyUsed))
				dataContainer.Add("enty", campaign.EnergyUsed);

			var rewardsToClaim = new JArray();
			foreach (RewardInfo reward in rewards)
			{
				JObject rewardToClaim = new JObject();
				rewardToClaim.Add("rwty", reward.Key);
				rewardToClaim.Add("rwam", reward.ActualAmount);

				rewardsToClaim.Add(rewardToClaim);
			}
			dataContainer.Add("rwds", rewardsToClaim);

			return SendTransmissionToGameServer<GVSLootBattleResponse>("gvs_lb", dataContainer);
		}

		public Task<GVSUnlockLegoSetResponse> SendUnlockLegoSet(string storeId, long cost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", storeId);
			dataContainer.Add("cost", cost);

			return SendTransmissionToGameServer<GVSUnlockLegoSetResponse>("gvs_uls", dataContainer);
		}

		/// <summary>
		/// Here the key "cost" carries the shart cost and "scost" the soft currency cost. The
		/// minifig methods use "shart" and "sofc" for the same two kinds of cost.
		/// </summary>
		public Task<GVSRankUpLegoSetResponse> SendRankUpLegoSet(string storeId, int targetRank, long shartCost, long softCurrencyCost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", storeId);
			dataContainer.Add("cost", shartCost);
			dataContainer.Add("tgtr", targetRank);
			dataContainer.Add("scost", softCurrencyCost);

			return SendTransmissionToGameServer<GVSRankUpLegoSetResponse>("gvs_rus", dataContainer);
		}

		public Task<GVSUnlockMinifigResponse> SendUnlockMinifig(string storeId, long softCurrencyCost, long shartCost)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", storeId);
			dataContainer.Add("sofc", softCurrencyCost);
			dataContainer.Add("shart", shartCost);

			return SendTransmissionToGameServer<GVSUnlockMinifigResponse>("gvs_ulm", dataContainer);
		}

		public Task<GVSLevelUpMinifigResponse> SendLevelUpMinifig(string storeId, long experienceCost, long softCurrencyCost, int targetLevel, int finalExperience)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", storeId);
			dataContainer.Add("expc", experienceCost);
			dataContainer.Add("sofc", softCurrencyCost);
			dataContainer.Add("tgtl", targetLevel);
			dataContainer.Add("rmxp", finalExperience);

			return SendTransmissionToGameServer<GVSLevelUpMinifigResponse>("gvs_lum", dataContainer);
		}

		public Task<GVSRankUpMinifigResponse> SendRankUpMinifig(string storeId, int targetRank, long softCurrencyCost, long shartCost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", storeId);
			dataContainer.Add("sofc", softCurrencyCost);
			dataContainer.Add("shart", shartCost);
			dataContainer.Add("tgtr", targetRank);

			return SendTransmissionToGameServer<GVSRankUpMinifigResponse>("gvs_rum", dataContainer);
		}

		/// <summary>
		/// Each cost entry is copied into a nested JSON object. The source is a Dictionary, so keys
		/// are unique, and a null cost throws at the foreach.
		/// </summary>
		public Task<GVSUpgradeMinifigAbilityResponse> SendUpgradeMinifigAbility(string minifigId, int ability, int targetRank, Dictionary<string, long> cost)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", minifigId);
			dataContainer.Add("abid", ability);
			dataContainer.Add("tgtr", targetRank);

			JObject costDict = new JObject();
			foreach(KeyValuePair<string, long> entry in cost)
			{
				costDict.Add(entry.Key, entry.Value);
			}
			dataContainer.Add("cost", costDict);

			return SendTransmissionToGameServer<GVSUpgradeMinifigAbilityResponse>("gvs_uma", dataContainer);
		}

		/// <summary>
		/// The slot goes over the wire as its integer enum value, so reordering or renumbering
		/// MinifigGear.Slots changes what the server receives. The same holds for the flagged
		/// event, visual profile and tutorial enums below.
		/// </summary>
		public Task<GVSEquipMinifigGearResponse> SendEquipMinifigGear(string minifigId, string gearId, MinifigGear.Slots slot)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("mifid", minifigId);
			dataContainer.Add("gid", gearId);
			dataContainer.Add("slt", (int)slot);
			return SendTransmissionToGameServer<GVSEquipMinifigGearResponse>("gvs_emg", dataContainer);
		}

		public Task<GVSCombineMinifigGearResponse> SendCombineMinifigGear(string minifigId)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("mifid", minifigId);
			return SendTransmissionToGameServer<GVSCombineMinifigGearResponse>("gvs_com", dataContainer);
		}

		public Task<GVSCompleteFlaggedEventResponse> SendCompleteFlaggedEvent(FlaggedEventsType flaggedEvent)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("evt", (int)flaggedEvent);
			return SendTransmissionToGameServer<GVSCompleteFlaggedEventResponse>("gvs_cfe", dataContainer);
		}

		public Task<GVSCompletSetTownSquareVisualProfileResponse> SendSetTownSquareVisualProfile(TownSquareVisualProfileId profileId)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("stsvp", (int)profileId);
			return SendTransmissionToGameServer<GVSCompletSetTownSquareVisualProfileResponse>("gvs_stsvp", dataContainer);
		}

		public Task<GVSCompleteTutorialStepResponse> SendCompleteTutorialStep(TutorialType tutorialType)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("tut", (int)tutorialType);
			return SendTransmissionToGameServer<GVSCompleteTutorialStepResponse>("gvs_cts", dataContainer);
		}

		/// <summary>
		/// Uses the keys camp and engt for the campaign id and energy type, not the cmpn and enty
		/// keys of the battle calls.
		/// </summary>
		public Task<GVSRefreshEnergyResponse> SendRefreshEnergy(Campaign campaign, long refreshAmount, long hardCurrencyCost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("camp", campaign.CampaignId);
			dataContainer.Add("engt", campaign.EnergyUsed);
			dataContainer.Add("rfsa", refreshAmount);
			dataContainer.Add("curc", hardCurrencyCost);

			return SendTransmissionToGameServer<GVSRefreshEnergyResponse>("gvs_reeeee", dataContainer);
		}

		public Task<GVSPurchaseExtraEnergyResponse> SendPurchaseExtraEnergy(string energyUsed, long refreshAmount, long hardCurrencyCost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("engt", energyUsed);
			dataContainer.Add("rfsa", refreshAmount);
			dataContainer.Add("curc", hardCurrencyCost);

			return SendTransmissionToGameServer<GVSPurchaseExtraEnergyResponse>("gvs_pee", dataContainer);
		}

		/// <summary>
		/// Without force, the stored seed is added only when a store config is already held and the
		/// profile has data for that store. With force set to true, the seed is never sent. The
		/// store is sent as its enum member name.
		/// </summary>
		public Task<GVSGetStoreConfigResponse> SendGetStoreConfig(StoreType store, bool force = false)
		{
			var dataContainer = new JObject();
			dataContainer.Add("stor", store.ToString());

			if( !force )
			{
				if( StoreManagerComponent.Instance.HaveStoreConfig( store ) &&
					PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue( store, out var sdata ) )
				{
					dataContainer.Add("seed", sdata.StoreSeed);
				}
			}

			return SendTransmissionToGameServer<GVSGetStoreConfigResponse>("gvs_gsc", dataContainer);
		}

		public Task<GVSRefreshStoreResponse> SendRefreshStore(StoreType store, string currencyType, long cost)
		{
			var dataContainer = new JObject();
			dataContainer.Add("stor", store.ToString());
			dataContainer.Add("curt", currencyType);
			dataContainer.Add("cost", cost);

			return SendTransmissionToGameServer<GVSRefreshStoreResponse>("gvs_rs", dataContainer);
		}

		/// <summary>
		/// Each quantity entry is copied into a nested object under itq. The currency is sent as
		/// its enum member name, and the price as an int under prce.
		/// </summary>
		public Task<GVSPurchaseItemResponse> SendPurchaseItem(StoreType store, string itemId, string slot, IReadOnlyDictionary<string, int> quantities, Game.Components.UI.StoreCurrency currencyType, int price)
		{
			var dataContainer = new JObject();
			dataContainer.Add("stor", store.ToString());
			dataContainer.Add("id", itemId );
			dataContainer.Add( "itsl", slot );

			var itemQuantities = new JObject();
			foreach( var itemq in quantities )
			{
				itemQuantities.Add( itemq.Key, itemq.Value );
			}
			dataContainer.Add( "itq", itemQuantities );

			dataContainer.Add("curt", currencyType.ToString() );
			dataContainer.Add("prce", price);

			return SendTransmissionToGameServer<GVSPurchaseItemResponse>("gvs_pu", dataContainer);
		}

		public Task<GVSVisitStoreResponse> SendVisitStore(StoreType store) {
			var dataContainer = new JObject();
			dataContainer.Add("stor", store.ToString());

			return SendTransmissionToGameServer<GVSVisitStoreResponse>("gvs_sees", dataContainer);
		}

		/// <summary>
		/// Each Reward sends its StoreID and Amount. A null rewards list throws at the foreach.
		/// </summary>
		public Task<GVSCompleteActivityResponse> SendCompleteActivity(int id, List<Reward> rewards)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", id);

			var rewardsToClaim = new JArray();
			foreach (Reward reward in rewards)
			{
				JObject rewardToClaim = new JObject();
				rewardToClaim.Add("rwty", reward.StoreID);
				rewardToClaim.Add("rwam", reward.Amount);

				rewardsToClaim.Add(rewardToClaim);
			}
			dataContainer.Add("rwds", rewardsToClaim);

			return SendTransmissionToGameServer<GVSCompleteActivityResponse>("gvs_ca", dataContainer);
		}

		public Task<GVSUpdateInProgressActivityResponse> SendUpdatedActivityProgress(int id, int progress)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", id);
			dataContainer.Add("prog", progress);

			return SendTransmissionToGameServer<GVSUpdateInProgressActivityResponse>("gvs_uap", dataContainer);
		}

		public Task<GVSUseBrickSeparatorResponse> SendUseBrickSeparator(string setId, Reward reward)
		{
			var dataContainer = new JObject();
			dataContainer.Add("id", setId);
			dataContainer.Add("rwdi", reward.StoreID);
			dataContainer.Add("rwda", reward.Amount);

			return SendTransmissionToGameServer<GVSUseBrickSeparatorResponse>("gvs_ubs", dataContainer);
		}

        /// <summary>
        /// Sends the same currency and price payload as the cooldown skip below, under a different
        /// action.
        /// </summary>
        public Task<GVSRefreshArenaAttemptsResponse> SendRefreshArenaAttempts(string currencyKey, int skipCost)
        {
            JObject dataContainer = new JObject();
            dataContainer.Add("curt", currencyKey);
            dataContainer.Add("prce", skipCost);
            
            return SendTransmissionToGameServer<GVSRefreshArenaAttemptsResponse>("gvs_ar", dataContainer);
        }

		public Task<GVSArenaAttemptCooldownSkipResponse> SendArenaAttemptCooldownSkip(string currencyKey, int skipCost)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("curt", currencyKey);
            dataContainer.Add("prce", skipCost);
            
			return SendTransmissionToGameServer<GVSArenaAttemptCooldownSkipResponse>("gvs_acs", dataContainer);
		}

		public Task<GVSCraftGearItemResponse> SendCraftedGear(string craftedItem)
		{
			JObject dataContainer = new JObject();
			dataContainer.Add("id", craftedItem);
			return SendTransmissionToGameServer<GVSCraftGearItemResponse>("gvs_hci", dataContainer);
		}

		/// <summary>
		/// The whole calendar's serialized form becomes the data object, with no extra wrapping.
		/// </summary>
		public Task<GVSSetNewDailyLoginCalendar> SendSetNewDailyCalendar(DailyLoginData calendar)
		{
			var dataContainer = calendar.Serialize();
			return SendTransmissionToGameServer<GVSSetNewDailyLoginCalendar>("gvs_dcs", dataContainer);
		}

		public Task<GVSClaimDailyLoginRewardResponse> SendClaimDailyLoginReward(int day, string rewardId, int rewardAmount)
		{
			var dataContainer = new JObject();
			dataContainer.Add("day", day);
			dataContainer.Add("rwdi", rewardId);
			dataContainer.Add("rwda", rewardAmount);

			return SendTransmissionToGameServer<GVSClaimDailyLoginRewardResponse>("gvs_dcr", dataContainer);
		}

		public Task<CheckForTransactionAndCollectResponse> SendCheckForTransactionAndCollect(string transactionId)
		{
			var dataContainer = new JObject();
			dataContainer.Add("tid", transactionId);

			return SendTransmissionToGameServer<CheckForTransactionAndCollectResponse>("cftac", dataContainer);
		}

		public Task<CheckPendingTransactionsResponse> SendCheckPendingTransactions()
		{
			return SendTransmissionToGameServer<CheckPendingTransactionsResponse>("cpt");
		}

		public Task<SaveClientSettingsResponse> SendClientSettingsToServer(SettingsProfileData settings)
		{
			var dataContainer = new JObject();
			dataContainer.Add("settingsData", settings.Serialize());

			return SendTransmissionToGameServer<SaveClientSettingsResponse>("save_client_settings", dataContainer);
		}

        public Task<LinkSNSAccountResponse> LinkSNSAccount(string credential, string secret)
        {
			var dataContainer = new JObject();
            dataContainer.Add("credential", credential);
            dataContainer.Add("secret", secret);
		
			return SendTransmissionToGameServer<LinkSNSAccountResponse>("link_sns_account", dataContainer);
        }

        /// <summary>
        /// Any resolution other than Relink is sent as "relinkAll". The target is added only for
        /// RelinkAll, and then relinkAllTarget must hold a value, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        public Task<ResolveSNSLinkingConflictResponse> ResolveSNSLinkingConflict(string credential, string secret, string mySecret, SNSConflictResolution conflictResolution, SNSRelinkAllTarget? relinkAllTarget = null)
		{
			var dataContainer = new JObject();
			dataContainer.Add("credential", credential);
			dataContainer.Add("secret", secret);
			dataContainer.Add("mySecret", mySecret);
			dataContainer.Add("conflictResolution", conflictResolution == SNSConflictResolution.Relink ? "relink" : "relinkAll");

			if (conflictResolution == SNSConflictResolution.RelinkAll)
			{
				dataContainer.Add("relinkAllTarget", relinkAllTarget.Value == SNSRelinkAllTarget.Me ? "me" : "them");
			}

			return SendTransmissionToGameServer<ResolveSNSLinkingConflictResponse>("resolve_sns_linking_conflict", dataContainer);
		}

		public Task<GetTimeResponse> GetTime()
		{
			return SendTransmissionToGameServer<GetTimeResponse>("get_time");
		}

		public Task<GetRankLeaderboardResponse> GetRankLeaderboard()
		{
			return SendTransmissionToGameServer<GetRankLeaderboardResponse>("get_rank_leaderboard");
		}
		#region DLC_Utils
        public Task<SendDlcTocUpdatedResponse> SendDlcTocUpdated(uint version)
		{
			var dataContainer = new JObject();
			dataContainer.Add("_dlcTocVersion", version);

			return SendTransmissionToGameServer<SendDlcTocUpdatedResponse>("dlc_toc_updated", dataContainer);
		}
		#endregion
		/// <summary>
		/// Pushes an empty popup at once. If the task is still pending after 750 ms, it also shows
		/// a waiting popup until the task completes. For example, a reply in 200 ms shows only the
		/// empty popup, and a reply in 2 s shows the waiting popup for about 1.25 s.
		/// </summary>
		public async Task<TResponseType> WaitForServerResponse<TResponseType>(Task<TResponseType> taskToAwait) where TResponseType : TorNetResponse, new() {
			var mEmptyPopupController = new EmptyPopupController();
			mEmptyPopupController.PushOnTop();

			var delayTask = Task.Delay (TimeSpan.FromMilliseconds (750));
			await Task.WhenAny (taskToAwait, delayTask);

			// Task.WhenAny returns when either task finishes. The delay task is simply left to
			// expire.
			if (!taskToAwait.IsCompleted) {
				var serverWaitPopup = new ServerWaitPopupController(UILayer.Menu);
				serverWaitPopup.PushOnTop();

				serverWaitPopup.SetTitle("Waiting For Server");
				serverWaitPopup.SetDescription("Waiting for the server to respond before continuing to avoid progress loss.");

				await taskToAwait;

				serverWaitPopup.PopIfTopmost(true);
			}

			// Popped on both paths, after any waiting popup. Result does not block here because
			// the task has already completed.
			mEmptyPopupController.PopIfTopmost(true);

			return taskToAwait.Result;
		}

		public void SpawnDisconnectedPopup()
		{
			// Pushed only once until the Running state clears the flag, so repeated disconnects do
			// not stack popups.
			if (!mPushedDisconnectedPopup)
			{
				mDisconnectedPopup.PushOnTop();
				// The button is hidden. In this class the popup is removed only by the Running
				// state handler.
				mDisconnectedPopup.SetButtonVisibility(false);
				mDisconnectedPopup.SetTitle(Localization.ENTRY.NET_DISCONNECTED);
				mDisconnectedPopup.SetDescription(Localization.ENTRY.NET_DISCONNECTED_DESC);
				mPushedDisconnectedPopup = true;
			}
		}

        /// <summary>
        /// Ensures the JSON is loaded, then looks up the entry for the given status. A status with
        /// no entry gives null, which selects the maintenance_block fallback text.
        /// </summary>
        public void SpawnMaintenancePopup(string eveStatus)
		{
			ParseMaintenanceMessageJson("Config/maintenance_message.json");
			SpawnMaintenancePopup(eveStatus, mMaintenanceMessageJson[eveStatus]);
        }

		/// <summary>
		/// Pushes a popup that cannot be closed, on the Menu layer. When entry data is present,
		/// text is set only for maintenance_block. For example, upgrade_required with an entry
		/// shows the popup with no title or description set here.
		/// </summary>
		private void SpawnMaintenancePopup(string eveStatus, JToken maintenanceMsgData)
		{
			var mMaintenancePopup = new LockedPopupController ();

			mMaintenancePopup.CloseButtonVisible = false;
			mMaintenancePopup.IsOverlayCloseable = false;
			mMaintenancePopup.PushOnTop();
			
			GameStateManager.Instance.mShouldShowCannotGoBack = true;

			if (maintenanceMsgData != null)
			{
				if (eveStatus == "maintenance_block")
				{
					mMaintenancePopup.SetTitle(maintenanceMsgData["title"].SafeGetString("en"));
					mMaintenancePopup.SetDescription(maintenanceMsgData["message"].SafeGetString("en"));
				}
			}
			else
			{
				// The fallback indexes maintenance_block, title, message and en directly, so the
				// loaded JSON must contain those keys for this path.
				mMaintenancePopup.SetTitle((string)mMaintenanceMessageJson["maintenance_block"]["title"]["en"]);
				mMaintenancePopup.SetDescription((string)mMaintenanceMessageJson["maintenance_block"]["message"]["en"]);
			}

			mMaintenancePopup.SetLayer( global::UserInterface.UILayer.Menu );

			mMaintenancePopup.SetButtonVisibility(false);
		}

		/// <summary>
		/// Loads only while the cache is null or empty. A missing file is logged and retried on the
		/// next call, and an empty file leaves the cache empty, so it is read again next time.
		/// </summary>
		private void ParseMaintenanceMessageJson(string filePath)
		{
			if (mMaintenanceMessageJson == null || !mMaintenanceMessageJson.HasValues)
			{
				if (GlfStream.Exists(filePath))
				{
					using (var stream = AssetStream.OpenRead(filePath, true))
					{
						if (stream.CanRead)
						{
							if (stream.Length > 0)
							{
								byte[] buffer = new byte[stream.Length];
								stream.Read(buffer, 0, (int)stream.Length);

								string gearStats = System.Text.Encoding.UTF8.GetString(buffer);
								mMaintenanceMessageJson = Json.LoadObject(gearStats);
							}
						}
					}
				}
				else
				{
					LogUtils.Error("[TorNetServerManager] Could not find file " + filePath);
				}
			}
		}

		#region Gaia_Methods
		/// <summary>
		/// Posts the token and nonce as multipart form fields to the auth service URL plus
		/// /token/encrypt, blocking on .Result, and returns the reply body as the encrypted token.
		/// A failed URL lookup returns its code, a non-200 reply returns that status, and any
		/// exception becomes RequestTimeout. In all three cases the out value is empty.
		/// </summary>
		public HttpStatusCode EncryptToken(string token, string nonce, out string o_encrypted_token)
		{
			HttpStatusCode httpStatusCode;
			string pandoraUrl;
			
			httpStatusCode = GetServiceUrl("auth", out pandoraUrl);

			if (httpStatusCode != HttpStatusCode.OK)
			{
				o_encrypted_token = "";
				return httpStatusCode;
			}
			using (HttpClient client = new HttpClient())
			{
				using (var request = new HttpRequestMessage())
				{
					try
					{
						request.RequestUri = new Uri(pandoraUrl + "/token/encrypt");
						request.Method = HttpMethod.Post;

						var content = new MultipartFormDataContent
						{
							{ new StringContent(token), "access_token" },
							{ new StringContent(nonce), "nonce" }
						};
						request.Content = content;

						var response_message = client.SendAsync(request).Result;
						var response_data = Encoding.UTF8.GetString(response_message.Content.ReadAsByteArrayAsync().Result);

						if (response_message.StatusCode != HttpStatusCode.OK)
						{
							o_encrypted_token = "";
							return response_message.StatusCode;
						}
						o_encrypted_token = Encoding.UTF8.GetString(response_message.Content.ReadAsByteArrayAsync().Result);
					}
					catch (Exception e)
					{
						o_encrypted_token = "";
						return HttpStatusCode.RequestTimeout;
					}
				}
			}

			// Only reached after a successful lookup, so success is reported as OK.
			return httpStatusCode;
		}
		#endregion

		public bool IsInReadyState()
		{
			// Only Running counts as ready. Starting, Initial and ShutDown all return false.
			if (CurrentState == ClientServerInterface.State.Running)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Maps Gaia's success code to 200 OK. Any other code is cast to HttpStatusCode by its
		/// numeric value, which is why callers only compare against OK. The url out value is set
		/// whatever the code.
		/// </summary>
		private HttpStatusCode GetServiceUrl(string name, out string url)
		{
			var result = OizysManager.GetSystem<GaiaSystem>().GetPandoraServiceURL(name);

			url = result.Item2;
			var code = result.Item1;

			if (code == lannelia.GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL) {
				return HttpStatusCode.OK;
			} else
				return (HttpStatusCode)result.Item1;
		}

		/// <summary>
		/// GETs the eve URL plus /config/ClientID/datacenters/dc/urls and, for 200 and 403 replies,
		/// reads "status" from the JSON body. A body without that key gives null. Other statuses
		/// return their code with an empty status. Any exception, from the network, the URI or the
		/// JSON, becomes RequestTimeout with an empty status, which OnUpdate ignores.
		/// </summary>
		private async Task<(HttpStatusCode, string)> GetEveStatus()
		{
			var code = HttpStatusCode.OK;
			var eveStatus = "";
			using (HttpClient client = new HttpClient())
			{
				using (var request = new HttpRequestMessage())
				{
					try
					{
						var dc = OizysManager.GetSystem<GaiaSystem>().GetDataCenter();
						var eveUrl = OizysManager.Instance.OnlineSystemManager.GetCreationSettings().GetGameConfig().EveLink;
						// Its only caller is OnUpdate's timer path, and that timer starts only
						// after the first Init has built config, so ClientID is set by the time
						// this runs.
						request.RequestUri = new Uri(eveUrl + "/config/" + ClientID + "/datacenters/" + dc + "/urls");
						request.Method = HttpMethod.Get;

						var response_message = await client.SendAsync(request);
						var response_data = Encoding.UTF8.GetString(await response_message.Content.ReadAsByteArrayAsync());

						code = response_message.StatusCode;

						if (code == HttpStatusCode.OK || code == HttpStatusCode.Forbidden)
						{
							var eveConfig = JObject.Parse(response_data);
							eveStatus = (string)eveConfig["status"];
						}

						return (code, eveStatus);
					}
					catch (Exception e)
					{
						return (HttpStatusCode.RequestTimeout, "");
					}
				}
			}

		}

		/// <summary>
		/// Returns an empty list when the request fails, leaving the cached rank and rewards as
		/// they were. On success, the response's own list is returned and MyRankForPVPFight and
		/// CachedTournamentRewards are overwritten.
		/// </summary>
		public async Task< List<PvpOpponentData> > GetOpponentsFromLeaderboard()
		{
			List< PvpOpponentData > opponentsToFight = new List<PvpOpponentData>();

			var resp = await GetPvpOpponents();
			if(resp.IsSuccess)
			{
				opponentsToFight = resp.Opponents;
				MyRankForPVPFight = resp.MyRank;
				CachedTournamentRewards = resp.LeaderboardAwards;
			}

			return opponentsToFight;
		}
	}
}
