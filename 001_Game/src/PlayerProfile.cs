/*
 * Keeps the player's profile as one global component made of separate data sections (fields,
 * inventory, minifigs, sets, achievements and more). Deserialize fills every section from its key
 * in a JSON object, completes ProfileInitTask and raises the load-complete event. Reset replaces
 * every section with a fresh one. When a profile field changes, ProfileFields calls
 * OnProfileFieldChanged, which raises ProfileFieldChangedEvent. The component's own handler,
 * subscribed in OnPostStart and removed in OnStop, turns XP gains into level changes and level
 * changes into rewards, unlocked dailies and town visuals. The minifig and set wrappers forward to
 * the data sections and refresh derived statistics only when a change is reported.
 */
using Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Game;
using UI = Game.Components.UI;
using Ixtarex.Engine;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using UserInterface;

namespace Game
{
    [Component("Game/Player Profile", false)]
    [KeepInHeadlessMode(false)]
    public class PlayerProfile : Component
    {
        /// <summary>
        /// Looked up from the world's global components on every access instead of being cached, so
        /// it follows whichever PlayerProfile the current world holds.
        /// </summary>
        public static PlayerProfile Instance
        {
            get
            {
                return GameApplication.Instance.World.GetGlobalComponent<PlayerProfile>();
            }
        }
        #region Events

        /// <summary>
        /// Carries the item's store ID and its count before and after the change.
        /// </summary>
        public delegate void InventoryChangedAction(string storeId, long previous, long current);
        public event EventHandler OnProfileLoadCompleteEvent;
        /// <summary>
        /// Arguments are the field type, its previous value and its current value, as passed to
        /// OnProfileFieldChanged.
        /// </summary>
        public event Action<ProfileFieldType, long, long> ProfileFieldChangedEvent;
        public event InventoryChangedAction InventoryValueChangedEvent;
        #endregion


        #region Gameplay Variables

        /// <summary>
        /// This and every data section below is replaced wholesale by Reset and Deserialize. Code
        /// that keeps a reference to an old section object will not see the new data.
        /// </summary>
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public PlayerInventory InventoryData
        {
            get;
            set;
        } = new PlayerInventory();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public ProfileFields ProfileFieldsData
        {
            get;
            set;
        } = new ProfileFields();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public LegoSetsProfileData LegoSetsProfileData
        {
            get;
            set;
        } = new LegoSetsProfileData();

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public MinifigProfileData MinifigProfileData
        {
            get;
            set;
        } = new MinifigProfileData();

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public PvpProfileData PvpProfileData
        {
            get;
            set;
        } = new PvpProfileData();

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public CampaignProfileData CampaignProfileData
        {
            get;
            set;
        } = new CampaignProfileData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public InboxProfileData InboxProfileData
        {
            get;
            set;
        } = new InboxProfileData();

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public GachaProfileData GachaProfileData
        {
            get;
            set;
        } = new GachaProfileData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public StoreProfileData StoreProfileData
        {
            get;
            set;
        } = new StoreProfileData();

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public DailyLoginData DailyLoginData
        {
            get;
            set;
        } = new DailyLoginData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public DailyStreakData DailyStreakData
        {
            get;
            set;
        } = new DailyStreakData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public AchievementProfileData AchievementData
        {
            get;
            set;
        } = new AchievementProfileData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public TimerProfileData TimerProfileData
        {
            get;
            set;
        } = new TimerProfileData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public FlaggedEventsProfileData FlaggedEventsData
        {
            get;
            set;
        } = new FlaggedEventsProfileData();
        [TemplateIgnore(true)]
        [Browsable(false)]
        public ProfileStatisticsData ProfileStatistics
        {
            get;
            set;
        } = new ProfileStatisticsData();

        [TemplateIgnore(true)]
        [Browsable(false)]
        public GuildFieldData GuildFieldData { get; private set; } = new GuildFieldData();

        [TemplateIgnore(true)]
        [Browsable(false)]
        public SettingsProfileData SettingsProfileData { get; private set; } = new SettingsProfileData();

        [Browsable(false)]
        [TemplateIgnore(true)]
        public CoppaProfileData CoppaProfileData { get; private set; } = new CoppaProfileData();

        /// <summary>
        /// Reads the level cached in ProfileFieldsData, which is derived from XP when the profile
        /// is deserialized, and narrows it from long to int.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public int PlayerLevel
        {
            get
            {
                return (int)ProfileFieldsData.GetValue(ProfileFieldType.Level);
            }
        }
        /// <summary>
        /// Completed by the first Deserialize after creation or after Reset. Reset swaps in a new
        /// source once this one has finished, so later awaiters wait for the next load.
        /// </summary>
        TaskCompletionSource<object> ProfileInitCompletionSource = new TaskCompletionSource<object>();
        public ProfileTimeCheckerManager ProfileTimeCheckers { get; } = new ProfileTimeCheckerManager();
        public string Alias { get; private set; }
        /// <summary>
        /// False only while Reset is replacing sections; set true at the end of Reset and of
        /// Deserialize.
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsInit { get; private set; }
        /// <summary>
        /// Returns the task of whichever completion source is current. A Task taken before Reset
        /// stays the old, already-finished one.
        /// </summary>
        public Task ProfileInitTask { get => ProfileInitCompletionSource.Task; }
        /// <summary>
        /// Reads through the current MinifigProfileData, so it reflects replacements made by Reset
        /// or Deserialize.
        /// </summary>
        public IReadOnlyDictionary<string, MinifigData> UnlockedMinifigs => MinifigProfileData.UnlockedMinifigs;
        public IReadOnlyDictionary<string, List<ChapterCompletionData>> CampaignProgressionData => CampaignProfileData.CampaignProgressionData;

        #endregion

        #region Component Overrides
        public override void OnStart()
        {
            base.OnStart();
        }
        /// <summary>
        /// The handler is subscribed before pending rewards are given. Pending XP applied through
        /// AddRawValue therefore already reaches the handler and can cause level-ups and their
        /// rewards.
        /// </summary>
        public override void OnPostStart()
        {
            base.OnPostStart();

            // Wire Up Event Handlers
            ProfileFieldChangedEvent += ProfileFields_ProfileFieldChangedEvent;

            ProfileFieldsData?.GivePendingRewards();
            SetupAlias();
        }
        /// <summary>
        /// Alias stays unset until the awaited call completes. Because the method is async void,
        /// callers cannot wait for it or observe its exceptions.
        /// </summary>
        async void SetupAlias()
        {
            Alias = await OizysManager.Instance.AsyncGetAlias();
        }
        /// <summary>
        /// Same as SetupAlias but passes true to AsyncGetAlias; Alias keeps its old value until the
        /// call completes.
        /// </summary>
        public async void ResetAlias()
        {
            Alias = await OizysManager.Instance.AsyncGetAlias(true);
        }
        /// <summary>
        /// Removes the handler added in OnPostStart, so field changes after stopping no longer
        /// grant level rewards.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            ProfileFieldChangedEvent -= ProfileFields_ProfileFieldChangedEvent;
        }
        #endregion

        #region Public variables

        [FileName("Template", "*.tx")]
        public string PlayerProfileRoomTemplate { get; set; }

        public string PlayerName
        {
            get => ProfileFieldsData.FormattedName;
        }

        #endregion

        #region Save data stuff

        /// <summary>
        /// Reset the Player Profile
        /// </summary>
        public void Reset()
        {
            // Marks the profile uninitialised while the sections below are swapped for fresh
            // defaults.
            IsInit = false;

            ProfileFieldsData = new ProfileFields();
            InventoryData = new PlayerInventory();

            LegoSetsProfileData = new LegoSetsProfileData();

            MinifigProfileData = new MinifigProfileData();

            GachaProfileData = new GachaProfileData();

            StoreProfileData = new StoreProfileData();

            CampaignProfileData = new CampaignProfileData();
            AchievementData = new AchievementProfileData();

            TimerProfileData = new TimerProfileData();
            FlaggedEventsData = new FlaggedEventsProfileData();
            ProfileStatistics = new ProfileStatisticsData();
            PvpProfileData = new PvpProfileData();
            InboxProfileData = new InboxProfileData();
            DailyLoginData = new DailyLoginData();
            DailyStreakData = new DailyStreakData();

            SettingsProfileData = new SettingsProfileData();
            CoppaProfileData = new CoppaProfileData();

            // The null-conditional call skips this step when no NotificationManager exists.
            NotificationManager.Instance?.ResetAll();

            // Clears the cached store configuration for every value of the StoreType enum, again
            // skipped if no store manager exists.
            foreach (var storeType in (StoreType[])Enum.GetValues(typeof(StoreType)))
            {
                Components.StoreManagerComponent.Instance?.ClearStoreConfig(storeType);
            }

            IsInit = true;

            // IsCompleted is already true for canceled and faulted tasks. A source that is still
            // pending is kept, so anyone awaiting it is released by the next Deserialize.
            if (ProfileInitCompletionSource.Task.IsCanceled || ProfileInitCompletionSource.Task.IsCompleted || ProfileInitCompletionSource.Task.IsFaulted)
            {
                ProfileInitCompletionSource = new TaskCompletionSource<object>();
            }
        }
        #endregion

        /// <summary>
        /// Called by ProfileFields.SetRawValue only when the stored value actually changed.
        /// </summary>
        public void OnProfileFieldChanged(ProfileFieldType type, long previousValue, long currentValue)
        {
            ProfileFieldChangedEvent?.Invoke(type, previousValue, currentValue);
        }
        public void OnInventoryValueChanged(string id, long previousValue, long currentValue)
        {
            InventoryValueChangedEvent?.Invoke(id, previousValue, currentValue);
        }

        /// <summary>
        /// Returns the visual profile with the highest nonzero RequiredPlayerLevel that playerLevel
        /// reaches, or BLEAK when none qualifies. For profiles at 0, 5 and 10, level 7 gives the
        /// level-5 profile and level 3 gives BLEAK. Profiles requiring level 0 are skipped, and the
        /// first profile wins a tie because the comparison is strict.
        /// </summary>
        public TownSquareVisualProfileId GetCurrentVisualId(long playerLevel)
        {
            var retId = TownSquareVisualProfileId.BLEAK;
            int maxLevel = 0;
            foreach (var townProfile in TownSquareVisualProfileManager.Instance.Profiles.Values)
            {
                if (townProfile.RequiredPlayerLevel == 0)
                {
                    continue;
                }
                if ((playerLevel >= townProfile.RequiredPlayerLevel) && (townProfile.RequiredPlayerLevel > maxLevel))
                {
                    retId = townProfile.ProfileId;
                    maxLevel = townProfile.RequiredPlayerLevel;
                }
            }
            return retId;
        }


        #region General Profile Logic

        /// <summary>
        /// Called when a profile field value is changed. The previous and current value are included for reference.
        /// Note: This callback is invoked for every profile field value change.
        /// </summary>
        private void ProfileFields_ProfileFieldChangedEvent(ProfileFieldType profileFieldType, long previousValue, long currentValue)
        {
            // The assert reports a missing database, and the following check still returns so
            // nothing runs without it.
            GameDatabase gameDatabase = World.GetGlobalComponent<GameDatabase>();

            Common.LogUtils.Assert(gameDatabase != null, "");
            if (gameDatabase == null)
            {
                return;
            }

            switch (profileFieldType)
            {
                // Level
                case ProfileFieldType.Level:
                    // The popup is created first but pushed only after all rewards and unlocks
                    // have been processed.
                    LogUtils.Info(string.Format("You reached level {0}", currentValue));

                    // Grant each level rewards
                    var levelUpPopup = new UI.PlayerLevelUpPopupController();

                    // Grants each crossed level's rewards once, so a jump from 3 to 5 grants the
                    // rewards for levels 4 and 5. If the level did not rise, the loop does not
                    // run.
                    for (long newLevel = previousValue + 1; newLevel <= currentValue; newLevel++)
                    {
                        List<Reward> levelUpRewards = gameDatabase.LevelInfo.GetLevelRewards((int)newLevel);
                        RewardUtils.TryGiveRewards(levelUpRewards, TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_PLAYER_LEVEL_UP);
                    }
                    // Selects gated entries whose required level lies in (previous, current]. With
                    // "PvP" at 10, going from 9 to 12 unlocks it, but going from 10 to 12 does not
                    // unlock it again.
                    IEnumerable<string> dailiesToUnlock = GameDatabase.Instance.LevelGatedContent.Where(pair => previousValue < pair.Value && currentValue >= pair.Value).Select(pair => pair.Key);
                    foreach(string idToCheck in dailiesToUnlock)
                    {
                        AchievementManager.Instance.UnlockDailies(idToCheck);
                    }
                    // The flagged visual is written only when a real profile was found and it
                    // differs from the stored one.
                    var currentVisual = GetCurrentVisualId(currentValue);
                    if(currentVisual != TownSquareVisualProfileId.NONE && currentVisual != FlaggedEventsData.TownSquareVisualProfile)
                    {
                        FlaggedEventsData.SetTownSquareVisualProfile(currentVisual);
                    }

                    levelUpPopup.PushOnTop(new PopupPushParams(false) { AnimatePopUp = false });
                    break;

                // Exp
                //
                // Note: this case probably shouldn't exist. Level progression should probably be dynamic and not at
                // the time exp is gained. What exp you have should effectively dictate what level you are.
                case ProfileFieldType.Experience:
                    // The level is worked out from the XP values rather than read from the cached
                    // field. Once the old XP already means level 40 or more, the handler returns
                    // before any level logic runs.
                    int levelBeforeExpChanges = LevelInfo.CalculateLevel(gameDatabase, previousValue);
                    // Don't need to change anything if we're already at max level
                    if (levelBeforeExpChanges >= 40)
                    {
                        return;
                    }
                    int newLevelAfterExpChanges = LevelInfo.CalculateLevel(gameDatabase, currentValue);
                    for (int levelToClaim = levelBeforeExpChanges; levelToClaim <= newLevelAfterExpChanges; levelToClaim++)
                    {
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.PlayerLevel, newLevelAfterExpChanges, null, true);
                    }
                    // Writing the new level through SetRawValue fires OnProfileFieldChanged again,
                    // which re-enters this handler in the Level case. That second pass grants the
                    // rewards for each crossed level.
                    if (newLevelAfterExpChanges > levelBeforeExpChanges)
                    {
                        TrackingEventHelper.CreatePlayerLevelUpEvent(newLevelAfterExpChanges);
                        ProfileFieldsData.SetRawValue(ProfileFieldType.Level, newLevelAfterExpChanges);
                    }
                    break;
            }
        }
        #endregion

        #region Minifig and Set Progression
        /// <summary>
        /// This wrapper and the minifig ones below forward to MinifigProfileData and recompute
        /// total combined minifig power only when the data layer reports a real change.
        /// </summary>
        public bool UnlockMinifig(MinifigData newMfData)
        {
            bool isNewUnlock = MinifigProfileData.UnlockMinifig(newMfData);
            if (isNewUnlock)
            {
                ProfileStatistics.UpdateTotalCombinedMFPower();
            }
            return isNewUnlock;
        }
        public bool SetMinifigLevel(string storeId, int level, int experience)
        {
            bool isNewLevel = MinifigProfileData.SetMinifigLevel(storeId, level, experience);
            if (isNewLevel)
            {
                ProfileStatistics.UpdateTotalCombinedMFPower();
            }
            return isNewLevel;
        }
        public bool RankUpMinifig(string storeId)
        {
            bool isRankUp = MinifigProfileData.RankUpMinifig(storeId);
            if (isRankUp)
            {
                ProfileStatistics.UpdateTotalCombinedMFPower();
            }
            return isRankUp;
        }
        /// <summary>
        /// On a successful rank-up, adds 1 to set-upgrade achievements and tracks the set's rank as
        /// read after the increase.
        /// </summary>
        public bool RankUpSet(string storeId)
        {
            bool isRankUp = LegoSetsProfileData.RankUpSet(storeId);
            if (isRankUp)
            {
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.UpgradeSet, 1, null, true);
                TrackingEventHelper.CreateSetStarUpEvent(storeId, LegoSetsProfileData.GetLegoSetData(storeId).Rank);
            }
            return isRankUp;
        }
        public bool SetMinifigGearSlot(string storeId, MinifigGear.Slots slot, bool isSet)
        {
            bool setSlot = MinifigProfileData.SetMinifigGearSlot(storeId, slot, isSet);
            if (setSlot)
            {
                ProfileStatistics.UpdateTotalCombinedMFPower();
            }
            return setSlot;
        }
        public bool SetMinifigAbilityRank(string storeId, int ability, int rank)
        {
            bool setRank = MinifigProfileData.SetMinifigAbilityRank(storeId, ability, rank);
            if (setRank)
            {
                ProfileStatistics.UpdateTotalCombinedMFPower();
            }
            return setRank;
        }

        public MinifigGear.SlotState GetSlotState(string storeId, MinifigGear.Slots slot) => MinifigProfileData.GetSlotState(storeId, slot);
        #endregion

        #region Achievements

        /// <summary>
        /// Removes any earlier claim before adding, so the ID ends up claimed once and no longer
        /// listed as in progress, whatever its prior state.
        /// </summary>
        public void ClaimAchievement(int id)
        {
            if(IsAchievementClaimed(id))
            {
                AchievementData.RemoveClaimedAchievement(id);
            }
            AchievementData.RemoveInProgressAchievement(id);
            AchievementData.AddClaimedAchievement(id);
        }

        public void UpdateInProgressAchievement(int id, int currentProgress)
        {
            AchievementData.UpdateInProgressAchievement(id, currentProgress);
        }

        /// <summary>
        /// List.Find yields the default value when no in-progress entry has this ID.
        /// </summary>
        public AchievementSaveData GetInProgressAchievementSaveData(int id)
        {
            return AchievementData.GetInProgressAchievements().Find((ach) => ach.ID == id);
        }

        /// <summary>
        /// The setter writes and sends settings to the server only when the value differs, so
        /// setting the same speed again makes no request.
        /// </summary>
        public float BattleSpeed
        {
            get
            {
                return SettingsProfileData.BattleSpeed;
            }
            set
            {
                if(SettingsProfileData.BattleSpeed != value)
                {
                    SettingsProfileData.BattleSpeed = value;
                    SettingsProfileData.SendToServer();
                }
            }
        }

        public bool IsAchievementClaimed(int id)
        {
            return AchievementData.GetClaimedAchievements().Contains(id);
        }
        #endregion

        #region Deserializing


        /// <summary>
        /// Each section is rebuilt from its own key. "minifigs" is read as an array and the rest as
        /// objects. ProfileFields also needs the GameDatabase to derive the cached level from XP.
        /// </summary>
        public void Deserialize(JObject profileJson)
        {
            ProfileFieldsData = ProfileFields.Deserialize(profileJson.GetJObjectValue("profileFields"), World.GetGlobalComponent<GameDatabase>());
            InventoryData = PlayerInventory.Deserialize(profileJson.GetJObjectValue("inventory"));
            LegoSetsProfileData = Game.LegoSetsProfileData.Deserialize(profileJson.GetJObjectValue("legoSets"));
            MinifigProfileData = Game.MinifigProfileData.Deserialize(profileJson.GetJArrayValue("minifigs"));
            GachaProfileData = Game.GachaProfileData.Deserialize(profileJson.GetJObjectValue("gacha"));
            StoreProfileData = Game.StoreProfileData.Deserialize(profileJson.GetJObjectValue("storeData"));
            CampaignProfileData = Game.CampaignProfileData.Deserialize(profileJson.GetJObjectValue("campaign"));
            AchievementData = AchievementProfileData.Deserialize(profileJson.GetJObjectValue("achievements"));
            TimerProfileData = Game.TimerProfileData.Deserialize(profileJson.GetJObjectValue("timers"));
            FlaggedEventsData = FlaggedEventsProfileData.Deserialize(profileJson.GetJObjectValue("flaggedEvents"));
            ProfileStatistics = ProfileStatisticsData.Deserialize(profileJson.GetJObjectValue("statistics"));
            PvpProfileData = Game.PvpProfileData.Deserialize(profileJson.GetJObjectValue("pvpProfileData"));
            InboxProfileData = Game.InboxProfileData.Deserialize(profileJson.GetJObjectValue("hermesInbox"));
            DailyLoginData = Game.DailyLoginData.Deserialize(profileJson.GetJObjectValue("dailyLoginData"));
            DailyStreakData = Game.DailyStreakData.Deserialize(profileJson.GetJObjectValue("dailyStreakData"));

            SettingsProfileData = Game.SettingsProfileData.Deserialize(profileJson.GetJObjectValue("settingsData"));
            CoppaProfileData = Game.CoppaProfileData.Deserialize(profileJson.GetJObjectValue("coppaData"));

            // Time checkers are initialised only after every section has been replaced, so they
            // read the newly loaded data.
            ProfileTimeCheckers.InitializeTimeCheckers();
            
            // Load-complete listeners run before IsInit is set, so they see the value IsInit had
            // before this call.
            OnProfileLoadCompleteEvent?.Invoke(this, new EventArgs());
            // TaskCompletionSource.SetResult throws when the task is already complete, so a second
            // load must skip it.
            if (!ProfileInitCompletionSource.Task.IsCompleted)
            {
                ProfileInitCompletionSource.SetResult(null);
            }
            IsInit = true;
            Components.PNController.GetInstance().CancelAllPN();
        }

        /// <summary>
        /// Writes each section under the same key that Deserialize reads, then turns the whole
        /// object into a JSON string.
        /// </summary>
        private string Serialize()
        {
            var jObject = new JObject();

            jObject["profileFields"] = ProfileFieldsData.Serialize();
            jObject["inventory"] = InventoryData.Serialize();
            jObject["legoSets"] = LegoSetsProfileData.Serialize();
            jObject["minifigs"] = MinifigProfileData.Serialize();
            jObject["gacha"] = GachaProfileData.Serialize();
            jObject["storeData"] = StoreProfileData.Serialize();
            jObject["campaign"] = CampaignProfileData.Serialize();
            jObject["achievements"] = AchievementData.Serialize();
            jObject["timers"] = TimerProfileData.Serialize();
            jObject["flaggedEvents"] = FlaggedEventsData.Serialize();
            jObject["statistics"] = ProfileStatistics.Serialize();
            jObject["pvpProfileData"] = PvpProfileData.Serialize();
            jObject["hermesInbox"] = InboxProfileData.Serialize();
            jObject["dailyLoginData"] = DailyLoginData.Serialize();
            jObject["dailyStreakData"] = DailyStreakData.Serialize();

            jObject["settingsData"] = SettingsProfileData.Serialize();
            jObject["coppaData"] = CoppaProfileData.Serialize();
            return Newtonsoft.Json.JsonConvert.SerializeObject(jObject);
        }

        /// <summary>
        /// Adds the default inventory amounts, unlocks default minifigs through the minifig manager
        /// (skipped if it is absent) and unlocks default sets directly. It raises load-complete but
        /// neither completes ProfileInitTask nor sets IsInit.
        /// </summary>
        private void LoadDefaultProfile()
        {
            foreach (var expData in GameDatabase.Instance.DefaultInventory)
            {
                InventoryData.AddItem(expData.Key, expData.Value);
            }

            foreach (var minifig in GameDatabase.Instance.DefaultMinifigs)
            {
                MinifigManagerComponent.Instance?.UnlockMinifig(minifig);
            }

            foreach (var legoSet in GameDatabase.Instance.DefaultLegoSets)
            {
                LegoSetsProfileData.UnlockSet(legoSet);
            }

            // Fire OnLoadComplete.
            OnProfileLoadCompleteEvent?.Invoke(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// A blank or whitespace ID falls back to "Energy". Energy is spent only if enough is held:
        /// with 5 held, spending 3 leaves 2 and returns true, while spending 6 changes nothing and
        /// returns false.
        /// </summary>
        public bool SpendEnergy(string energyTypeId, int energyToSpend)
        {
            if (string.IsNullOrWhiteSpace(energyTypeId))
                energyTypeId = "Energy";
            var currentEnergyCount = InventoryData.ItemCount(energyTypeId);

            if (energyToSpend <= currentEnergyCount)
            {
                InventoryData.AddItem(energyTypeId, -energyToSpend);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for every feature, so the eligibility check in HasUnlockedTownSquareFeature
        /// lets every feature through.
        /// </summary>
        public bool IsEligibleToPlayFeature(TownSquareObjectType feature)
        {
            return true;
        }

        /// <summary>
        /// Challenges, Guilds, PvP and Events are gated by level; Sets depends on a flagged event.
        /// Any other feature type counts as locked.
        /// </summary>
        public bool HasUnlockedTownSquareFeature(TownSquareObjectType feature)
        {
            if(!IsEligibleToPlayFeature(feature))
            {
                return false;
            }
            switch (feature)
            {
                case TownSquareObjectType.Challenges:
                    return HasUnlockedChallenges();
                case TownSquareObjectType.Guilds:
                    return HasUnlockedGuilds();
                case TownSquareObjectType.PvP:
                    return HasUnlockedPvP();
                case TownSquareObjectType.Sets:
                    return HasUnlockedSets();
                case TownSquareObjectType.Events:
                    return HasUnlockedEvents();
            }
            return false;
        }

        /// <summary>
        /// A feature counts as built only if it is also unlocked and its flagged event is complete.
        /// Sets uses ArchwayBuilt for both checks, so for Sets built and unlocked always agree.
        /// </summary>
        public bool HasBuiltTownSquareFeature(TownSquareObjectType feature)
        {
            if(!HasUnlockedTownSquareFeature(feature))
            {
                return false;
            }
            switch (feature)
            {
                case TownSquareObjectType.Challenges:
                    return FlaggedEventsData.IsEventComplete(FlaggedEventsType.ChallengesBuilt);
                case TownSquareObjectType.Guilds:
                    return FlaggedEventsData.IsEventComplete(FlaggedEventsType.GuildsBuilt);
                case TownSquareObjectType.PvP:
                    return FlaggedEventsData.IsEventComplete(FlaggedEventsType.PvPBuilt);
                case TownSquareObjectType.Sets:
                    return FlaggedEventsData.IsEventComplete(FlaggedEventsType.ArchwayBuilt);
                case TownSquareObjectType.Events:
                    return FlaggedEventsData.IsEventComplete(FlaggedEventsType.EventsBuilt);
            }
            return false;
        }

        /// <summary>
        /// Level-gated unlock: content with no LevelGatedContent entry counts as locked. Content
        /// gated at 10 unlocks once PlayerLevel reaches 10. The checks below follow the same
        /// pattern with other keys.
        /// </summary>
        public bool HasUnlockedPvP()
        {
            if(GameDatabase.Instance.LevelGatedContent.TryGetValue("PvP", out var level))
                return PlayerLevel >= level;
            return false;
        }

        public bool HasUnlockedGuilds()
        {
            if(GameDatabase.Instance.LevelGatedContent.TryGetValue("Guilds", out var level))
                return PlayerLevel >= level;
            return false;
        }
        
        public bool HasUnlockedEvents()
        {
            if(GameDatabase.Instance.LevelGatedContent.TryGetValue("Events", out var level))
                return PlayerLevel >= level;
            return false;
        }
        
        public bool HasUnlockedChallenges()
        {
            if(GameDatabase.Instance.LevelGatedContent.TryGetValue("Challenges", out var level))
                return PlayerLevel >= level;
            return false;
        }

        /// <summary>
        /// Unlike the level-gated features, sets unlock when the archway flagged event is complete.
        /// </summary>
        public bool HasUnlockedSets()
        {
            return FlaggedEventsData.IsEventComplete(FlaggedEventsType.ArchwayBuilt);
        }

        public bool HasUnlockedAutoPlay()
        {
            if (GameDatabase.Instance.LevelGatedContent.TryGetValue("AutoPlay", out var level))
                return PlayerLevel >= level;
            return false;
        }

        /// <summary>
        /// Sums each unlocked minifig's power level, computed by that minifig's attribute
        /// calculator from its Growth value.
        /// </summary>
        public int GetTotalMinifigPower()
        {
            int totalPowerLevel = 0;
            foreach (var mf in MinifigProfileData.UnlockedMinifigs)
            {
                IMinifigAttributesCalculator calc = GameDatabase.Instance.GetMinifigAttributesCalculator(mf.Key);
                totalPowerLevel += calc.GetPowerLevel(mf.Value.Growth);
            }
            return totalPowerLevel;
        }
    }


}
