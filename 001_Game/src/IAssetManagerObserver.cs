/*
 * Gathers small declarations: interfaces for touch hit tests, lifetime hooks, AI attack decisions,
 * asset and download callbacks, per-frame updates and attribute calculation, plus enums and
 * const-string tables for icons, inventory, minifigs, networking, profiles and screens. No logic
 * runs here. Each interface only fixes method signatures, and each string table fixes keys and
 * action names that callers share. Enums without explicit values number their members from 0 in
 * declaration order, so inserting a member renumbers every later one. The tracking-event enums pin
 * their ids explicitly instead.
 */
using Game;
namespace Game
{
	/// <summary>
	/// Its one method takes an Ixtarex.Engine.Line3 and returns a bool hit result; it reports no
	/// hit point or distance.
	/// </summary>
	public interface ITouchCollider
	{
		bool TestLineHit(Ixtarex.Engine.Line3 line);
	}

	/// <summary>
	/// Being internal, these two hooks can be implemented and called only from code in the same
	/// assembly.
	/// </summary>
	internal interface IManageableLifetime
	{
		void OnInit();
		void OnDestroy();
	}

    /// <summary>
    /// AttackInput and Attacker are read-only here, while ValidAbilities and AttackDecision have
    /// setters. Code holding this context can therefore replace the candidate ability list and
    /// store the chosen decision, but cannot swap the attacker or the input.
    /// </summary>
    public interface IAttackDecisionAIContext
    {
        AIAttackInput AttackInput { get; }
        MinifigAPController Attacker { get; }
        System.Collections.Generic.List<AbilityComponent> ValidAbilities { get; set; }
        AIAttackDecision AttackDecision { get; set; }
    }

    /// <summary>
    /// Success callbacks receive a uint version number, and every failure callback receives a
    /// Manhattan.Result instead of a version.
    /// </summary>
    public interface IAssetManagerObserver  
    {
		void OnManhattanInitializationOk(uint version);

		void OnSwitchedToUpdateOk(uint version);

		void OnTocUnavailable(Manhattan.Result result);

		// in case of problems with first init
		void OnInitializationError(Manhattan.Result result);

		// in case of problems with switch to update (already have a version)
		void OnSwitchToUpdateError(Manhattan.Result result);
    }

	/// <summary>
	/// Single per-frame hook; dt arrives as a float delta, so time-based changes in an implementer
	/// should scale by it rather than count calls.
	/// </summary>
	public interface IGameTaskWithUpdatesManageable
	{
		void Update(float dt);
	}

	/// <summary>
	/// Both callbacks pass the affected Manhattan.Asset with the Manhattan.Result. An implementer
	/// can therefore tell which asset failed, and whether the failure came during download or
	/// during post-processing.
	/// </summary>
	public interface IDLCInstaller
    {
        void OnAssetDownloadError(Manhattan.Asset asset, Manhattan.Result result);
        void OnAssetPostProcessError(Manhattan.Asset asset, Manhattan.Result result);
    }

    /// <summary>
    /// GetPowerLevel is overloaded, and passing a MinifigGrowth or a MinifigAttributes picks the
    /// overload at compile time. Because GetAttributes turns a growth into attributes, an
    /// implementation can answer the growth form by feeding GetAttributes into the attributes form.
    /// </summary>
    public interface IMinifigAttributesCalculator
    {
        MinifigAttributes GetAttributes(MinifigGrowth growth);
        int GetPowerLevel(MinifigGrowth growth);
        int GetPowerLevel(MinifigAttributes attributes);
    }

	/// <summary>
	/// Members are implicit, from BrickRed = 0 to StatOpen = 34. Theme currencies come in blocks of
	/// four starting at 8, in the order Castle, City, Ninjago, Pirate, Space, so tier n of theme t
	/// (counted from 0) is 8 + 4t + (n − 1); e.g. ThemeCurrencyPirate3 = 8 + 12 + 2 = 22.
	/// HealthPack and MagicPotion are 4 and 5 here but 1 and 2 in ConsumableID, so an integer cast
	/// between the two enums does not match names.
	/// </summary>
	public enum IconId { BrickRed, BrickBlue, BrickYellow, BrickGreen, HealthPack, MagicPotion, 
		SoftCurrency, HardCurrency, 
		ThemeCurrencyCastle1, ThemeCurrencyCastle2, ThemeCurrencyCastle3, ThemeCurrencyCastle4, 
		ThemeCurrencyCity1, ThemeCurrencyCity2, ThemeCurrencyCity3, ThemeCurrencyCity4,
		ThemeCurrencyNinjago1, ThemeCurrencyNinjago2, ThemeCurrencyNinjago3, ThemeCurrencyNinjago4,
		ThemeCurrencyPirate1, ThemeCurrencyPirate2, ThemeCurrencyPirate3, ThemeCurrencyPirate4,
		ThemeCurrencySpace1, ThemeCurrencySpace2, ThemeCurrencySpace3, ThemeCurrencySpace4,
		StatLevel, StatExperience, StatTotalHealth, StatFight,StatConstruct, StatDeconstruct, StatOpen
	}

    /// <summary>
    /// Inbox message kinds, numbered in order from SecuredGift = 0 to IAPTransaction = 5.
    /// </summary>
    public enum InboxMessageType
    {
        SecuredGift,
        NewsFeed,
        MinifigSharingReward,
        PvpReward,
        MercuryGift,
        IAPTransaction
    }

    /// <summary>
    /// None = 0 comes first, so an unset item type reads as None.
    /// </summary>
    public enum InventoryItemType
    {
        None,
        MinifigXPItem,
        MinifigAbilityItem,
        Gear,
        Currency,
        MinifigShard,
        SetShard,
        Minifig,        
        LegoSet,
        Gacha,
        Pack,
        IAP
    }

    /// <summary>
    /// Common is 0 here but 1 in MinifigRarityID, which starts with None. Casting between the two
    /// shifts every rarity by one, e.g. Rare is 2 here and 3 there.
    /// </summary>
    public enum ItemRarity
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }

    /// <summary>
    /// Holds a single language, English = 0, which is also the default value.
    /// </summary>
    public enum Languages
    {
        English
    }

    /// <summary>
    /// The class holds only the nested LobbyMenu enum, which is reached as LobbyUtils.LobbyMenu.
    /// </summary>
    public static class LobbyUtils
    {
        /// <summary>
        /// None comes last at 11, so the default value 0 is Sets, not None; code that wants no menu
        /// must assign None explicitly.
        /// </summary>
        public enum LobbyMenu
        {
            Sets,
            Minifigs,
            MainMenu,
            Campaign,
            Social,
            Shop,
            Activities,
            Training,
            News,
            Pvp,
            Events,
            None
        }
    }

    /// <summary>
    /// BasicOnly = 0 is the default, followed by NoUltimate = 1 and AllAbilities = 2.
    /// </summary>
    public enum MinifigAICapability
    {
        BasicOnly,
        NoUltimate,
        AllAbilities,
    }

	/// <summary>
	/// None = 0 is the default assignment type.
	/// </summary>
	public enum MinifigAssignmentType
	{
	    None,
		Set,
		Quest
	}

	/// <summary>
	/// Runs from NONE = 0 and MaxHP = 1 to Accuracy = 10. The first six stats line up with
	/// AbilityEffectModifier's MaxHPUpOne onward at an offset of 29 (Attack 2, AttackUpOne 31).
	/// After Grit the two orders diverge, and this enum adds PhysicalCriticalAvoidance, so no
	/// single offset maps all of them.
	/// </summary>
	public enum MinifigAttributeId
	{
		NONE,
        MaxHP,
		Attack,
		Defence,
		Speed,
		Skill,
		Grit,
        CriticalDamage,
        PhysicalCriticalChance,
        PhysicalCriticalAvoidance,       
		DodgeChance,
        Accuracy,
	}

	public enum MinifigCollectionMode
	{
		Hud,
		SetAssignment,
		QuestAssignment
	}

	public enum MinifigGender
	{
		Female,
		Male
	}

	/// <summary>
	/// Members are implicit, so their numbers follow this order from None = 0, e.g. Boss is 12.
	/// </summary>
	public enum MinifigProfileType
	{
		None,
		Minion,
		Minion2,
		Minion3,
		TutorialEnemy,
		TutorialMinion,
		TutorialMinion2,
        RaidBoss,
        TutorialTank,
        AttackMinion,
        SupportMinion,
        HealerMinion,
        Boss,
        Speedup,
        Profile1,
        Profile2,
        Profile3,
		SpeedDownMax,
        TurnMeter100,
        TurnMeter75,
        TurnMeter50,
        TurnMeter25,
        TutorialEnemy2,
        TurnMeter25LowerHealth,
        TurnMeter100LowerHealth,
        ExtraHealth,
    }

	/// <summary>
	/// None = 0 sits before Common = 1, so every rarity here is one higher than the matching
	/// ItemRarity value.
	/// </summary>
	public enum MinifigRarityID
	{
        None,
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
	}

	/// <summary>
	/// All = 0 is the default sort type.
	/// </summary>
	public enum MinifigSortingType
	{
        All,
		Theme,
		Rank,
		Rarity,
		Level,
		Name,
        Gear,
        Power
    }

	/// <summary>
	/// None = 0 precedes the real states, which run from Unassigned = 1 to OnQuest = 4.
	/// </summary>
	public enum MinifigState
	{
        None,
		Unassigned,
		Assigned,
		PendingQuest,
		OnQuest
	}

	/*
	Additions in order to specialize trackings.
	*/
	public enum MinifigTrackingEventId
	{
		/// <summary>
		/// Ids are explicit and listed out of numeric order. They span 339397 to 339401 and overlap
		/// none of the battle or player profile tracking ids.
		/// </summary>
		TRACKING_EVENTS_MINIFIG_RANK_UP = 339398,
		TRACKING_EVENTS_MINIFIG_ABILITY_UP = 339401, 
		TRACKING_EVENTS_MINIFIG_EQUIP_GEAR = 339400, 
		TRACKING_EVENTS_MINIFIG_GEAR_RANK_UP = 339399,  
		TRACKING_EVENTS_MINIFIG_LEVEL_UP = 339397 
	}

	/// <summary>
	/// Short string keys for minifig data; as const strings they are copied into callers when those
	/// callers compile.
	/// </summary>
	public static class MinifigDataKeys
	{
        public const string kLevel      = "lv";
        public const string kExperience = "xp";
        public const string kRank       = "rk";
        public const string kGear       = "gr";
        public const string kAbilityRanks = "ar";
        public const string kSlots      = "sl";
		public const string kGrowth     = "gr";

        public const string kStoreId    = "id";

	}

	/// <summary>
	/// Server action names grouped by feature. Each is a const string copied into callers at
	/// compile time, so a changed value reaches only rebuilt code.
	/// </summary>
	public static class NetworkActions
	{
        public const string kSaveProfile = "save_profile";
        public const string kSaveClientSettings = "save_client_settings";
        public const string kLinkSNSAccount = "link_sns_account";
        public const string kResolveSNSLinkingConflict = "resolve_sns_linking_conflict";

        public const string kGetRankLeaderboard = "get_rank_leaderboard";
        public const string kGetTime = "get_time";

        public const string kDlcTocUpdated = "dlc_toc_updated";

        public const string kSearchClans = "search_clans";
        public const string kSearchClansByKeyword = "search_clans_keyword";
        public const string kJoinClan = "join_clan";
        public const string kLeaveClan = "leave_clan";
        public const string kCreateClan = "create_clan";
        public const string kAddSharedMinifig = "add_shared_minifig";
        public const string kPromoteMember = "promote_member";
        public const string kDemoteMember = "demote_member";
        public const string kKickMember = "kick_member";

        public const string kMarkInboxMessageAsRead = "mark_message_as_read";
        public const string kDeleteInboxMessage = "delete_inbox_message";
        public const string kOpenInboxMessage = "open_inbox_message";
        public const string kRefreshInboxMessages = "refresh_inbox_messages";

        public const string kApplyHestiaConfig = "apply_config";
        public const string kServerRequestClientUpdateConfig = "serv_req_update_config";

        public const string kGVSCompleteAgeGate = "gvs_cag";
        public const string kGVSStartBattle = "gvs_sb";
        public const string kGVSStartPvpBattle = "gvs_sbpvp";
        public const string kGVSCompleteBattle = "gvs_cb";
        public const string kGVSCompleteTutorialBattle = "gvs_ctb";
        public const string kGVSCompletePvpBattle = "gvs_cbpvp";
        public const string kGVSUnlockCampaign = "gvs_uc";
        public const string kGVSViewedCampaign = "gvs_vc";
        public const string kGVSLootBattle = "gvs_lb";
        public const string kGVSUnlockLegoSet = "gvs_uls";
        public const string kGVSUnlockMinifig = "gvs_ulm";
        public const string kGVSRankUpLegoSet = "gvs_rus";
        public const string kGVSRankUpMinifig = "gvs_rum";
        public const string kGVSUpgradeMinifigAbility = "gvs_uma";
        public const string kGVSLevelUpMinifig = "gvs_lum";

        public const string kGVSEquipMinifigGear = "gvs_emg";
        public const string kGVSCombineMinifigGear = "gvs_com";

        public const string kGVSCompleteFlaggedEvent = "gvs_cfe";
        public const string kGVSCompleteSetTownSquareVisualProfile = "gvs_stsvp";

        public const string kGVSCompleteTutorialStep = "gvs_cts";

        public const string kGVSRefreshEnergy = "gvs_reeeee";
        public const string kGVSPurchaseExtraEnergy = "gvs_pee";

        public const string kGVSGetStoreConfig = "gvs_gsc";
        public const string kGVSRefreshStore = "gvs_rs";
        public const string kGVSPurchaseItem = "gvs_pu";
        public const string kGVSVisitStore = "gvs_sees";

        public const string kGVSCompleteActivity = "gvs_ca";
        public const string kGVSUpdateActivityProgress = "gvs_uap";

        public const string kGVSUseBrickSeparator = "gvs_ubs";

        public const string kGVSArenaRefresh = "gvs_ar";
        public const string kGVSArenaCooldownSkip = "gvs_acs";

        public const string kGVSSetNewDailyLoginReward = "gvs_dcs";
        public const string kGVSClaimDailyLoginReward = "gvs_dcr";
        public const string kGVSHandleCraftItem = "gvs_hci";

        public const string kCheckForTransactionAndCollect = "cftac";
        public const string kCheckPendingTransactions = "cpt";

        public const string kInitialization = "game_init";
        public const string kGuildDataInitialization = "guild_init";

        public const string kSwapLeaderboardRank = "swap_leaderboard_rank";
        public const string kGetPvpOpponents = "get_matches";
        public const string kSelectPvpOpponent = "sel_opp";
        public const string kDeselectPvpOpponent = "des_opp";
        public const string kListEntriesByRank = "list_entries_rank";
        public const string kListEntries = "list_entries";
    }

	/// <summary>
	/// kResult, kAction and kData are top-level keys, while each nested class holds the keys for
	/// one request. Because keys are scoped by class, the same string recurs, e.g. rwds, rwty and
	/// rwam in Activities, CompleteBattle and LootBattle; reach each key through its class, as in
	/// NetworkKeys.LootBattle.kRewards.
	/// </summary>
	public static class NetworkKeys
	{
        public const string kResult = "result";
		public const string kAction = "action";
		public const string kData = "data";

        public static class Activities
        {
            public const string kActivityId = "id";
            public const string kRewards = "rwds";
            public const string kRewardType = "rwty";
            public const string kRewardAmount = "rwam";
            public const string kProgress = "prog";
        }

        public static class Cheats
        {
            public const string kAmount = "amt";
        }

        public static class CheckForTranaction
        {
            public const string kTransactionId = "tid";
        }
			
		public static class ClaimDailyLoginReward 
		{
            public const string kDay            = "day";
			public const string kRewardId       = "rwdi";
			public const string kRewardAmount   = "rwda";
		}

		public static class ClearPurchasedItems
		{
			public const string kStoreType      = "st";
		}

        public static class CombineMinifigGear
        {
            public const string kMinifigId = "mifid";
        }

        public static class CompleteAgeGate
        {
            public const string kAge = "age";
            public const string kGender = "gender";
        }

        public static class CompleteBattle
        {
            public const string kCampaignName   = "cmpn";
            public const string kChapterIndex   = "chin";
            public const string kBattleTemplateName = "btnm";
            public const string kStarRating     = "strr";
            public const string kPlayerWon      = "bau";
            public const string kRewards        = "rwds";
            public const string kRewardType     = "rwty";
            public const string kRewardAmount   = "rwam";
        }

        public static class CompleteFlaggedEvent
        {
            public const string kEvent = "evt";
        }

        public static class CompleteTutorialStep
        {
            public const string kTutorialStep = "tut";
        }

		public static class EquipMinifigGear
		{
		    public const string kMinifigId = "mifid";
			public const string kGearId = "gid";
			public const string kSlot = "slt";
		}

		public static class GetStoreItems
		{
			public const string kStoreType = "stor";
			public const string kStoreSeed = "seed";
		}

        public static class InboxMessages
        {
            public const string kMessageId      = "id";
            public const string kMessages       = "msgs";
        }

		public static class Initialization
		{
            public const string kTimezoneOffset = "tzoff";
            public const string kCountry        = "ctry";
			public const string kDlcTocVersion  = "toc_ver";
            public const string kHestiaConfig   = "hestia";
			public const string kStores         = "stores";
			public const string kProfile        = "profile";
			public const string kGuildData      = "guild";
            public const string kServerTime     = "serv_time";
        }

        public static class LevelUpMinifig
        {
            public const string kStoreId = "id";
            public const string kSoftCurrencyCost = "sofc";
            public const string kExperienceCost = "expc";
            public const string kTargetLevel = "tgtl";
            public const string kFinalExperience = "rmxp";
        }

        public static class LootBattle
		{
            public const string kRewards        = "rwds";
			public const string kRewardType     = "rwty";
            public const string kRewardAmount   = "rwam";

            public const string kEnergyType     = "enty";
            public const string kEnergyCost     = "enco";
            public const string kCampaignName   = "cmpn";
            public const string kCampaignNodeIndex  = "cmpi";
            public const string kBattleTemplateName = "btnm";
		}

        public static class PurchaseItem
		{
            public const string kStore         = "stor";
            public const string kItemPurchasedId = "id";
            public const string kCurrencyType  = "curt";
            public const string kCost          = "prce";
            public const string kItemPurchasedQuantity = "itq";
            public const string kItemPurchasedSlot = "itsl";
		}

		public static class RankUpLegoSet
		{
            public const string kStoreId        = "id";
            public const string kCost           = "cost";
            public const string kTargetRank     = "tgtr";
            public const string kSoftCurrencyCost = "scost";
		}

        public static class RankUpMinifig
        {
            public const string kStoreId = "id";
            public const string kSoftCurrencyCost = "sofc";
            public const string kShartCost = "shart";
            public const string kTargetRank = "tgtr";
        }

        public static class RefreshEnergy
		{
            public const string kEnergyType             = "engt";
            public const string kCampaignName           = "camp";
			public const string kRefreshAmount          = "rfsa";
			public const string kHardCurrencyCost       = "curc";
		}

		public static class RefreshStore
		{
			public const string kStoreType = "stor";
			public const string kCurrencyType = "curt";
			public const string kCost = "cost";
		}

        public static class SelectPvpOpponent
        {
            public const string kId = "id";
        }

        public static class SetTownSquareVisualProfile
        {
            public const string kVisualProfile = "stsvp";
        }

        public static class StartBattle
		{
            public const string kEnergyType        = "enty";
            public const string kEnergyCost        = "enco";
            public const string kCampaignName      = "cmpn";
            public const string kCampaignNodeIndex = "cmpi";
			public const string kSelectedMinifigs  = "semi";
			public const string kSelectedLegoSet   = "lese";
            public const string kSelectedSharedMinifig = "shmi"; //Shared Id
            public const string kSelectedSharedMinifigRole = "shmr"; 
            public const string kIsTutorial        = "istu";
		}

		public static class UnlockCampaign
		{
            public const string kCampaignName = "name";
            public const string kEnergyType = "enty";
            public const string kMaxEnergyAmount = "meam";
        }

        public static class UnlockLegoSet
        {
            public const string kStoreId = "id";
            public const string kCost = "cost";
        }

        public static class UnlockMinifig
		{
            public const string kStoreId = "id";
            public const string kSoftCurrencyCost = "sofc";
            public const string kShartCost = "shart";
		}

		public static class UpgradeMinifigAbility
		{
            public const string kMinifigId = "id";
            public const string kAbility = "abid";
            public const string kTargetRank = "tgtr";
            public const string kCost = "cost";
		}

        public static class UseBrickSeparator
        {
            public const string kSetId = "id";
            public const string kRewardId = "rwdi";
            public const string kRewardAmount = "rwda";

        }
	}

	/// <summary>
	/// One through Seven are 0 to 6 and FirstAvailable is 7, so COUNT is 8: it counts
	/// FirstAvailable as well as the seven fixed spots.
	/// </summary>
	public enum NodeSpawnLocation 
	{
		One, Two, Three, Four, Five, Six, Seven, FirstAvailable, COUNT
	}

	/// <summary>
	/// None = 0 is the default node state.
	/// </summary>
	public enum NodeState { None, Selected, Unselected }

    /// <summary>
    /// Normal = 0 is the default notification state.
    /// </summary>
    public enum NotificationState
    {
        Normal,
        New,
        Stale
    }

    /// <summary>
    /// Fifteen notification kinds, numbered from SetRankUpReady = 0 to CampaignUnlock = 14.
    /// </summary>
    public enum NotificationType
    {
        //General Notification
        SetRankUpReady,
        MinifigRankUpReady,
        MinifigLevelUpReady,
        MinifigAbilityRankUpReady,

        MinifigCanEquipGear,
        MinifigGearTierUpReady,

        ActivitiesUpdated,
        NewsUpdated,

        SocialUpdated,
        ChatUpdated,

        FreeGachaReady,
        EventAvailable,
        InboxUpdated,

        MaterialNeeded,

        CampaignUnlock
    }

    /// <summary>
    /// String keys for group, member, event and shared-minifig fields; being const, each is copied
    /// into callers when they compile.
    /// </summary>
    public static class OsirisKeys
    {
        public const string kEventIdKey = "id";
        public const string kGroupIdKey = "id";

        public const string kNameKey = "name";
        public const string kMembershipKey = "membership";
        public const string kTypeKey = "type";
        public const string kVisibilityKey = "visibility";
        public const string kOwnerKey = "owner";
        public const string kOwnersKey = "owners";
        public const string kMembersKey = "members";
        public const string kMemberCountKey = "member_count";
        public const string kMemberLimitKey = "member_limit";
        public const string kCustomFieldsKey = "_custom_fields";
        public const string kRanksKey = "_ranks";
        public const string kRaidTicketsKey = "raid_tickets";
        public const string kPowerKey = "power";

        public const string kCredentialKey = "credential";
        public const string kCredentialsKey = "credentials";
        public const string kEventCategory = "lego_pvp_event_v6";

        public const string kSharedMinifigCategory = "category";

        public const string kMinifigDataKey = "minifigData";
        public const string kFullMembersDetails = "FullMemberDetails";
        public const string kCoLeaderKey = "Coleader";
        public const string kOfficerKey = "Officer";

        public const string kSharedMinifigPoolKey = "_sharedMinifigPool";
        public const string kNewOwnerKey = "newOwner";

        public const string kKeywordsKey = "keywords";
        public const string kAwesomenessKey = "awesomeness";
        public const string kCountryCode = "country_code";
    }

	/// <summary>
	/// Explicit ids 339396 and 339409, distinct from the battle and minifig tracking ids.
	/// </summary>
	public enum PlayerProfileTracingEventId
	{
		TRACKING_EVENTS_PLAYER_LEVEL_UP = 339396,
        TRACKING_EVENTS_PLAYER_REPORTED = 339409,
    }

	/// <summary>
	/// None = 0 is the default field type.
	/// </summary>
	public enum ProfileFieldType
	{
		None,
		Level,
		Experience
	}

	/// <summary>
	/// Names the top-level profile sections, one const string per section.
	/// </summary>
	public static class ProfileKeys
	{
		public const string kKeyProfileVersion   = "version";
		public const string kKeyLegoSetsData     = "legoSets";
        public const string kKeyInventoryData    = "inventory";
		public const string kKeyProfileFields    = "profileFields";
		public const string kKeyMinifigData      = "minifigs";
		public const string kKeyGachaData        = "gacha";
		public const string kKeyStoreData        = "storeData";
		public const string kKeyCampaignData     = "campaign";
		public const string kKeyAchievementData  = "achievements";
		public const string kKeyTimerData        = "timers";
		public const string kKeyFlaggedEventsData = "flaggedEvents";
		public const string kStatisticsData      = "statistics";
        public const string kPvpProfileData      = "pvpProfileData";
        public const string kHermesInboxData     = "hermesInbox";
        public const string kGuildFieldData      = "guildFieldData";
        public const string kDailyLoginData      = "dailyLoginData";
        public const string kDailyStreakData     = "dailyStreakData";
        public const string kSettingsData       = "settingsData";
        public const string kSharedMinifigProfileData = "sharedMinifigData";
        public const string kCoppaData  = "coppaData";
    }

	/// <summary>
	/// Two-letter keys for the profile settings, one const string per setting.
	/// </summary>
	public static class ProfileSettingsKeys
	{
		public const string kGlobalMute = "gm";
		public const string kSFXVolume = "sv";
		public const string kMusicVolume = "mv";
		public const string kDownloadOverData = "dd";
        public const string kBattleSpeed = "bs";
        public const string kNotificationSetting = "ns";
    }

	/// <summary>
	/// None comes last at 23, so the default value 0 is LoadingScreen; a field meant to hold no
	/// screen must be set to None explicitly.
	/// </summary>
	public enum RequiredScreen
	{
		LoadingScreen,
		ActionPhase,
        RewardsScreen,
        PipTown,
        Shop,
        GachaEnd,
		MinifigCollection,
        MinifigDetails,
        MinifigLevelUp,
        MinifigAssembly,
        MinifigAssemblyPopup,
        Neighbourhoods,
        SetDetails,
		SetAssemble,
		ToDo,
        CampaignSelection,
        CampaignMap,
        EventSelection,
        TeamLoadout,
        GuildHall,
        Challenges,
        PvPSelection,
        PvPResults,
        None
	}

    /// <summary>
    /// Start and Stop take no arguments, and Position is an Ixtarex.Engine.Vector2 that is both
    /// readable and writable.
    /// </summary>
    public interface ISpinner
    {
        void Start();
        void Stop();

        Ixtarex.Engine.Vector2 Position { get; set; }
    }

}
