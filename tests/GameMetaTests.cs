// Tests of 001_Game's meta side: game states, town square, store, gacha, guilds, PvP, inbox,
// achievements, tutorials, cheats, DLC, tracking, online managers, the profile and UI controllers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Game.Components;
using Game.Components.Notifications;
using Game.Components.UI;
using Game.Components.UI.Data;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Shares the xUnit collection named GameApplication with the other game test classes, so their
	/// tests run one after another rather than in parallel; they all reach the same singletons,
	/// such as GameStateManager.Instance and AchievementManager.Instance.
	/// </summary>
	[Collection("GameApplication")]
	public class GameMetaTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance of the class for each test, so every test starts on a fresh
		/// GameWorld and leaves it to Dispose.
		/// </summary>
		readonly GameWorld game = new GameWorld();
		/// <summary>
		/// The world's application, kept for the tests that create objects in app.World or enter
		/// app.Context.Scope().
		/// </summary>
		readonly GameApplication app;

		public GameMetaTests() { app = game.App; }

		/// <summary>
		/// xUnit calls Dispose after each test, which disposes that test's GameWorld.
		/// </summary>
		public void Dispose() => game.Dispose();

		// --- the meta database ---

		[Fact]
		public void MetaDatabaseLoadsItsTablesAndThePerFigureAndPerSetDatabases()
		{
			// game.Meta() loads the meta sheet; each assertion below reads one of its tables back
			// through GameDatabase.Instance.
			game.Meta();
			var db = GameDatabase.Instance;
			// Assert.Equal compares the sequences in order, so the figures must come back with the
			// knight first.
			Assert.Equal(new[] { GameWorld.Knight, GameWorld.Wizard }, db.TryGetAllMinifigItems().Select(m => m.StoreId));
			Assert.Equal(new[] { "hero" }, db.TryGetMinifigItem(GameWorld.Knight).Tags);
			Assert.Equal(new[] { "medieval" }, db.TryGetSetItem(GameWorld.Castle).Tags);
			Assert.Equal(50u, db.TryGetRewardsForSet(GameWorld.Castle).Single().Amount);
			// The cost table is indexed by level: level 3 reads 120.
			Assert.Equal(120, db.LevelUpCostTable[3]);
			Assert.Equal(30, db.GetMinifigStartingShards(GameWorld.Wizard));
			Assert.Equal(500, db.DefaultInventory["SoftCurrency"]);
			Assert.Equal(InventoryItemType.Currency, db.TryGetCategoryType("Energy"));
		}

		// --- the profile ---

		[Fact]
		public void ProfileSpendsPaidGemsBeforeFreeOnesAndRefusesEnergyWhenShort()
		{
			// The profile is seeded from JSON with 30 free and 20 paid gems; the first count reads
			// 50, so HardCurrency's count includes the paid ones.
			var profile = game.Profile("{SoftCurrency:500,HardCurrency:30,PaidHardCurrency:20,Energy:4}");
			var inventory = profile.InventoryData;
			Assert.Equal(50, inventory.ItemCount("HardCurrency"));

			// Spending 25 takes the 20 paid gems first, which the call returns, and the other 5
			// from the free ones: paid drops to 0 and the total to 50 - 25 = 25.
			Assert.Equal(20, inventory.SpendHardCurrency(25));
			Assert.Equal(0, inventory.ItemCount("PaidHardCurrency"));
			Assert.Equal(25, inventory.ItemCount("HardCurrency"));
			// With 4 energy, a cost of 5 is refused; the next call passes null for the id and
			// still spends the 4 held, bringing the count to 0.
			Assert.False(profile.SpendEnergy("Energy", 5));
			Assert.True(profile.SpendEnergy(null, 4));
			Assert.Equal(0, inventory.ItemCount("Energy"));
		}

		// --- figures and sets ---

		[Fact]
		public void FigureLevelsUpAndRanksUpAndIsRefusedWithAPopupWhenCoinsAreShort()
		{
			game.Global<LegoSWFComponent>();
			// Seeded with 200 coins, 150 figure XP and 20 knight shards; the knight is unlocked
			// before any level or rank call.
			var profile = game.Profile("{SoftCurrency:200,MinifigXP:150,fig_knight:20}");
			var figs = MinifigManagerComponent.Instance;
			figs.UnlockMinifig(GameWorld.Knight);
			Assert.True(figs.CanMinifigLevelUp(GameWorld.Knight, 100, 50));
			// The level is set directly to 2 rather than bought with XP.
			figs.SetMinifigLevel(GameWorld.Knight, 2, 0);
			Assert.Equal(2, figs.GetUnlockedMinifigByStoreId(GameWorld.Knight).Growth.Level);

			// Rank 2 costs 300 coins and 20 shards: 200 coins are refused, with the not-enough popup.
			Assert.False(figs.TryRankUpMinifig(GameWorld.Knight));
			// The refused rank-up leaves the not-enough popup on top of the popup stack.
			Assert.IsType<NotEnoughResourcesPopupController>(UIPopupManager.Instance.TopPopup);
			profile.InventoryData.AddItem("SoftCurrency", 100);
			// With 200 + 100 = 300 coins the rank-up passes, spending the 300 coins and the 20
			// shards, so both counts read 0 and their sum is 0.
			Assert.True(figs.TryRankUpMinifig(GameWorld.Knight));
			Assert.Equal(2, figs.GetUnlockedMinifigByStoreId(GameWorld.Knight).Growth.Rank);
			Assert.Equal(0, profile.InventoryData.ItemCount("SoftCurrency") + profile.InventoryData.ItemCount(GameWorld.Knight));

			// Rank 3 is the table's last: past it the costs read 0, and the figure still ranks up no further.
			profile.InventoryData.AddItem("SoftCurrency", 600);
			// 600 coins and 40 shards cover the rank to 3; the second call after it finds no
			// higher rank and fails.
			profile.InventoryData.AddItem(GameWorld.Knight, 40);
			Assert.True(figs.TryRankUpMinifig(GameWorld.Knight));
			Assert.False(figs.TryRankUpMinifig(GameWorld.Knight));
			Assert.Equal(3, figs.GetUnlockedMinifigByStoreId(GameWorld.Knight).Growth.Rank);
		}

		[Fact]
		public void SetRanksUpAndItsNextShardCostFollowsTheTable()
		{
			// Seeded with 10 castle shards and the set unlocked in the profile, so the manager
			// reports it unlocked and asks 10 shards for the next rank.
			var profile = game.Profile("{set_castle:10}");
			profile.LegoSetsProfileData.UnlockSet(GameWorld.Castle);
			var sets = game.Global<LegoSetManagerComponent>();
			Assert.False(sets.IsLegoSetLocked(GameWorld.Castle));
			Assert.Equal(10, sets.GetShardRequirement(GameWorld.Castle));

			// Holding exactly the 10 shards asked, the rank-up passes and the set reaches rank 2;
			// the next requirement then reads 0.
			Assert.True(profile.RankUpSet(GameWorld.Castle));
			Assert.Equal(2, profile.LegoSetsProfileData.GetLegoSetData(GameWorld.Castle).Rank);
			Assert.Equal(0, sets.GetShardRequirement(GameWorld.Castle));
		}

		[Fact]
		public void SetBuildIsRefusedWithAPopupWhenShardsAreShort()
		{
			// The build state itself needs the build room of the town scene (GSSetBuildMode.cs:45, SetBuildModeController):
			// not written, so the build goes as far as its shard check.
			game.Global<LegoSWFComponent>();
			// Only 4 castle shards are held, too few for the build.
			var profile = game.Profile("{set_castle:4}");
			game.Global<LegoSetManagerComponent>().StartBuildSequence(GameWorld.Castle);
			Assert.IsType<LockedPopupController>(UIPopupManager.Instance.TopPopup);
			// The shards are left at 4 and the set stays locked, so the refused build spends
			// nothing.
			Assert.Equal(4, profile.InventoryData.ItemCount(GameWorld.Castle));
			Assert.True(game.Global<LegoSetManagerComponent>().IsLegoSetLocked(GameWorld.Castle));
		}

		// --- achievements ---

		[Fact]
		public void AchievementIsProgressedByAGameEventAndClaimed()
		{
			// One CollectMF achievement with id 7, a target of 2 and a reward of 5 gems.
			game.Write("Json/TutorialAchievements.json", "{achievements:[{id:7,type:'Achievement',subtype:'CollectMF',targetValue:2,title:'',description:'',rewards:{HardCurrency:5}}]}");
			game.Global<LegoSWFComponent>();
			// 30 wizard shards let the wizard be activated below; the knight, unlocked next, is
			// the first figure held.
			var profile = game.Profile("{fig_wizard:30}");
			var achievements = AchievementManager.Instance;
			Assert.Equal(7, achievements.AllVisibleAchievements.Single().Id);
			MinifigManagerComponent.Instance.UnlockMinifig(GameWorld.Knight);

			// Activating the wizard makes the second figure; the claim right after succeeds, pays
			// the 5 gems and marks achievement 7 claimed.
			Assert.True(MinifigManagerComponent.Instance.TryActivateMinifig(GameWorld.Wizard));
			Assert.True(achievements.TryClaimAchievement(7));
			Assert.Equal(5, profile.InventoryData.ItemCount("HardCurrency"));
			Assert.True(profile.IsAchievementClaimed(7));
		}

		// A player who claimed achievement 0 in an earlier session: loading the dailies adds no all-dailies progress, and
		// claiming daily 0, which claims achievement 0 along, counts it once.
		[Fact]
		public void ClaimingTheAllDailiesDailyAfterAchievementZeroCountsOnce()
		{
			// Achievement 3 counts CompleteAllDailies up to 5; daily 0 is itself of that subtype
			// with a target of 1.
			game.Write("Json/Achievements.json", "{achievements:[{id:3,type:'Achievement',subtype:'CompleteAllDailies',targetValue:5,title:'',description:'',rewards:{HardCurrency:5}}]}");
			game.Write("Json/Dailies.json", "{achievements:[{id:0,type:'Daily',subtype:'CompleteAllDailies',targetValue:1,title:'',description:'',rewards:{HardCurrency:5}}]}");
			game.Global<LegoSWFComponent>();
			game.Profile();
			var achievements = AchievementManager.Instance;
			// Single() also checks that achievement 3 is the only visible achievement, so the
			// daily is not listed among them; its progress starts at 0.
			Assert.Equal(0, achievements.AllVisibleAchievements.Single().currValue);

			// After the claim the progress reads 1, not 2: the daily's claim is counted once.
			Assert.True(achievements.TryClaimDailies(0));
			Assert.Equal(1, achievements.AllVisibleAchievements.Single().currValue);
		}

		// --- a challenge ---

		// A challenge running today, before the player has any progress in it: its first battle is open.
		[Fact]
		public void ChallengeRunningTodayOpensItsFirstBattleBeforeAnyProgress()
		{
			game.Profile();
			// The campaign manager is created in the scene so IsBattleUnlocked can be asked of it.
			var manager = app.World.CreateObject(app.World.Root, "Campaigns").AddComponent<CampaignManagerComponent>();
			var challenge = app.World.CreateObject(app.World.Root, "gmt_challenge").AddComponent<Challenge>();
			// Every DayOfWeek value is listed, so the challenge runs whatever day the test is run
			// on.
			challenge.DaysRunning = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().ToList();
			// One chapter of two battles: the first is open with no progress, the second is not.
			challenge.Chapters = new List<CampaignChapter> { new CampaignChapter { BattleDefTemplates = new List<string> { "c1.tx", "c2.tx" } } };
			Assert.True(manager.IsBattleUnlocked(challenge, 0, 0));
			Assert.False(manager.IsBattleUnlocked(challenge, 0, 1));
		}

		// --- a tutorial ---

		[Fact]
		public void TutorialRunsToItsEndAndIsSavedAsComplete()
		{
			game.Global<LegoSWFComponent>();
			game.World.CreateObject(game.World.Root, "TutorialUI").AddComponent<TutorialUIController>();
			// Built out of the scene, then joined to it, as a scene's object comes with its values set.
			var tutorialObject = game.World.CreateObject(null, "StoreTutorial");
			// A single step whose only action object carries SaveAllCompletedTutorialsAction,
			// placed under a Steps child of the tutorial object.
			var step = game.World.CreateObject(game.World.CreateObject(tutorialObject, "Steps"), "Step1").AddComponent<Tutorial.Step>();
			game.World.CreateObject(step.GameObject, "Actions").AddComponent<SaveAllCompletedTutorialsAction>();
			var tutorial = tutorialObject.AddComponent<Tutorial>();
			tutorial.TutorialType = TutorialType.Store;
			tutorial.HardCompleteOnFinish = true;
			tutorial.Steps.Add(step);
			// The tutorial object joins the root only after its type, flag and step are set.
			tutorialObject.Parent = game.World.Root;
			var profile = game.Profile();

			TutorialManager.Instance.StartTutorial(TutorialType.Store);
			// Three frames are enough for the one step to run and the tutorial to end; the manager
			// then reports no active tutorial and the profile has the Store tutorial complete.
			game.Frames(3);
			Assert.False(TutorialManager.Instance.IsTutorialActive);
			Assert.True(profile.FlaggedEventsData.IsTutorialComplete(TutorialType.Store));
		}

		// --- daily login ---

		[Fact]
		public void DailyStreakFallsBackToTheDefaultStreak()
		{
			// game.Meta() also returns the profile it sets up.
			var profile = game.Meta();
			GameDatabase.Instance.SetDailyStreak();
			game.Frames(5);
			// Dictionary keys have no fixed order, so they are sorted before comparing: days 1 and
			// 2.
			Assert.Equal(new[] { 1, 2 }, profile.DailyStreakData.StreakWeek.Keys.OrderBy(d => d));
			Assert.Equal(10000, profile.DailyStreakData.MaxLevel);
		}

		// --- tracking ---

		[Fact]
		public void TrackingQueuesAnInterruptibleTutorialEventAndTheNativeSystemRecordsItWhenTheStepCompletes()
		{
			game.Profile();
			var logged = new List<string>();
			// The custom logger hands every online-system log line to the list, which the last
			// assertion searches.
			OizysManager.Instance.OnlineSystemManager.EnableCustomLogger(logged.Add);
			var progress = TRACKING_TUTORIAL_PROGRESS.TRACKING_TUTORIAL_PROGRESS_01_INTRODUCTION;
			TrackingEventHelper.CreateTutorialInteractionEvent(TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_STARTED, progress);
			game.Frames(2);
			// The queue is asked with the progress value cast to int; the started event is still
			// queued after two frames.
			Assert.True(LegoTrackingManager.Instance.IsEventQueued((int)progress));

			TrackingEventHelper.CreateTutorialInteractionEvent(TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_COMPLETED, progress);
			game.Frames(2);
			// The completed event for the same progress takes it off the queue, and a [Tracking]
			// line carrying the completed action's number is logged.
			Assert.False(LegoTrackingManager.Instance.IsEventQueued((int)progress));
			Assert.Contains(logged, m => m.StartsWith("[Tracking]") && m.Contains("\"tutorial_action\": " + (int)TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_COMPLETED));
		}

		// --- push notifications ---

		[Fact]
		public void PushRegistrationHappensAtAnAgeThatAllowsItAndNotForAnAgeRestrictedPlayer()
		{
			var profile = game.Profile();
			var logged = new List<string>();
			OizysManager.Instance.OnlineSystemManager.EnableCustomLogger(logged.Add);
			// At age 12 no registration line is logged; at age 20 it is.
			profile.ProfileFieldsData.SetPlayerAge(12);
			PNController.GetInstance().RegisterForPushNotifications();
			Assert.DoesNotContain("[Push] registered", logged);

			profile.ProfileFieldsData.SetPlayerAge(20);
			PNController.GetInstance().RegisterForPushNotifications();
			PNController.GetInstance().RegisterForPushNotifications();
			// Assert.Single with a value checks that exactly one entry equals it, so the two calls
			// at age 20 log one registration between them.
			Assert.Single(logged, "[Push] registered");
		}

		// --- local notifications ---

		[Fact]
		public void LocalNotificationIsKeptAndSavedForTheNextManager()
		{
			game.Profile();
			// One news notification with the id welcome, in the New state.
			var news = new CloneableList<ItemIdNotificationData> { new ItemIdNotificationData { ID = "welcome", State = NotificationState.New } };
			NotificationManager.Instance.Set(NotificationType.NewsUpdated, news);
			Assert.Equal("welcome", NotificationManager.Instance.GetListByType(NotificationType.NewsUpdated).Single().ID);

			// A scene made anew makes its manager anew; it reads the saved notifications back.
			game.World.WorldComponents.RemoveComponent<NotificationManagerComponent>();
			game.Global<NotificationManagerComponent>();
			Assert.Equal("welcome", NotificationManager.Instance.GetListByType(NotificationType.NewsUpdated).Single().ID);
		}

		// --- a gacha box ---

		[Fact]
		public void GachaBoxDrawsItsRewardsFromItsLootTables()
		{
			game.Meta();
			var box = GameDatabase.Instance.GachaBoxes["BlindBagRewards_Common"];
			// The sheet holds two loot tables, sorted by key before comparing since dictionary
			// order isn't fixed.
			Assert.Equal(new[] { "CommonLoot", "RareLoot" }, GameDatabase.Instance.LootTables.Keys.OrderBy(k => k));
			// The possible rewards list 10 coins and 5 wizard shards; a coin draw may still come
			// as 20, which the next assertion allows.
			Assert.Equal(new[] { ("SoftCurrency", 10), (GameWorld.Wizard, 5) }, box.GetAllPossibleGachaBoxRewards().Select(r => (r.Id, r.Quantity)));
			// The box's table is 3:1, coins to the nested rare table: forty draws bring both.
			var draws = Enumerable.Range(0, 40).Select(_ => box.GetGachaBoxRewards().Single()).ToList();
			// With the 3:1 split, forty draws that all come up coins have a chance of 0.75^40,
			// about 1 in 100,000, so both Contains checks hold all but rarely.
			Assert.All(draws, reward => Assert.True(reward.Id == GameWorld.Wizard ? reward.Quantity == 5 : reward.Id == "SoftCurrency" && (reward.Quantity == 10 || reward.Quantity == 20)));
			Assert.Contains(draws, reward => reward.Id == "SoftCurrency");
			Assert.Contains(draws, reward => reward.Id == GameWorld.Wizard);
		}

		[Fact]
		public void GachaBoxOddsAddUpAnItemThatTwoEntriesOfItsTableGive()
		{
			// A box whose one row points to CoinLoot, a table of two identical coin entries of
			// weight 1 and a gem entry of weight 2, a total weight of 4.
			game.Write("Design/Meta.xlsx", GameWorld.MetaSheet + "[BlindBagRewards_Coins]\nIsGoldenReward\tPercent\tRewardTable\nfalse\t1\tCoinLoot\n" +
				"[CoinLoot]\nId\tWeight\tQuantity\tMultiplierMin\tMultiplierMax\tVFX\nSoftCurrency\t1\t10\t1\t1\t0\nSoftCurrency\t1\t10\t1\t1\t0\nHardCurrency\t2\t1\t1\t1\t0\n");
			game.Meta();
			// The odds screen's odds: the two coin entries of the table add up, a quarter each.
			var box = GameDatabase.Instance.GachaBoxes["BlindBagRewards_Coins"];
			// The odds come back keyed by quantity: both coin entries give 10, so their 1/4
			// chances add to 0.5 under the one key.
			Assert.Equal(new Dictionary<int, float> { { 10, 0.5f } }, box.GetDropChanceForItem("SoftCurrency"));
		}

		// --- gear crafting ---

		[Fact]
		public void GearCraftCostAndCheckCountEveryMissingIngredient()
		{
			// Each item's recipe names its ingredients and counts, with its own crafting cost: a
			// helmet needs 2 visors, a visor 1 plate, a plate 1 ore.
			game.Write("Design/Gear.json", "{\"helmet\":{\"Recipe\":{\"visor\":2},\"CraftingCurrencyCost\":20},\"visor\":{\"Recipe\":{\"plate\":1},\"CraftingCurrencyCost\":10}," +
				"\"plate\":{\"Recipe\":{\"ore\":1},\"CraftingCurrencyCost\":5}}");
			// The base sheet's Gear header is replaced by a GearJson section naming the file and a
			// Gear list of the three items, so the database has all three.
			game.Write("Design/Meta.xlsx", GameWorld.MetaSheet.Replace("[Gear]\nStoreId\n", "[GearJson]\nPath\nDesign/Gear.json\n[Gear]\nStoreId\nhelmet\nvisor\nplate\n"));
			game.Profile();
			var helmet = GameDatabase.Instance.TryGetGearItem("helmet");
			// Two visors to craft, each from a plate to craft: 20 + 2 * 10 + 2 * 5.
			Assert.Equal(50, helmet.GetCurrentCost());
			// The plates' ore is not owned.
			Assert.False(helmet.CanCraft());
		}

		// --- events ---

		[Fact]
		public void EventManagerTriggersListenersAndNothingOnceTheLastIsRemoved()
		{
			game.Global<EventManager>();
			int heard = 0;
			// The listener is kept in a variable so the same delegate can be passed to
			// StopListening.
			Action listener = () => heard++;
			EventManager.StartListening("set_built", listener);
			EventManager.TriggerEvent("set_built");
			EventManager.StopListening("set_built", listener);
			// With the listener removed, the second trigger reaches no one, so the count stays 1.
			EventManager.TriggerEvent("set_built");
			Assert.Equal(1, heard);
		}

		/// <summary>
		/// A state that logs each lifecycle callback with its name, after calling the base, so the
		/// order of calls across states can be checked.
		/// </summary>
		class ProbeState : GameState
		{
			public readonly List<string> Log;
			readonly string name;
			public ProbeState(string name, List<string> log) { this.name = name; Log = log; }
			protected override void OnStateStarted() { base.OnStateStarted(); Log.Add(name + ".start"); }
			protected override void OnStateResumed() { base.OnStateResumed(); Log.Add(name + ".resume"); }
			protected override void OnStateSuspended() { base.OnStateSuspended(); Log.Add(name + ".suspend"); }
			protected override void OnStateStopped() { base.OnStateStopped(); Log.Add(name + ".stop"); }
		}
		/// <summary>
		/// A separate type so PopUntilState&lt;OtherState&gt; has a type to stop at.
		/// </summary>
		class OtherState : ProbeState { public OtherState(List<string> log) : base("other", log) { } }

		[Fact]
		public void GameStateManagerSuspendsTheTopStateAndResumesItWhenTheNextPops()
		{
			game.Global<TorNetServerManager>();
			// The state manager component on a States object gives the test
			// GameStateManager.Instance.
			app.World.CreateObject(app.World.Root, "States").AddComponent<GameStateManagerComponent>();
			var states = GameStateManager.Instance;
			var log = new List<string>();
			var town = new ProbeState("town", log);
			states.SetCurrentState(town);
			// GoToState pushes above town and returns the pushed state, which becomes current.
			var other = states.GoToState(new OtherState(log));
			Assert.Same(other, states.CurrentGameState);

			states.PopState();

			Assert.Same(town, states.CurrentGameState);
			// Pushing suspends town; popping suspends and stops other, then resumes town. Each
			// state is resumed right after it starts.
			Assert.Equal(new[] { "town.start", "town.resume", "town.suspend", "other.start", "other.resume",
				"other.suspend", "other.stop", "town.resume" }, log);
			// The base state is never popped by PopUntilState, and one instance can't be pushed twice.
			states.PopUntilState<OtherState>();
			Assert.Same(town, states.CurrentGameState);
			// The conditional gives null only when GoToState hands back town itself, so the
			// assertion passes exactly when pushing the current state returns that same instance.
			Assert.Null(states.GoToState(town) == town ? null : town);
		}

		[Fact]
		public void AStatePushedAfterTheGameServerDroppedSendsThePlayerToTheTownSquare()
		{
			game.Global<TorNetServerManager>();
			var holder = app.World.CreateObject(app.World.Root, "States");
			holder.AddComponent<GameStateManagerComponent>();
			holder.AddComponent<GSTransitionComponent>();
			// The link dropped while no state listened; the next state pushed clears the stack on its first frame and loads the town square.
			TorNetServerManager.Instance.HasDisconected = true;
			GameStateManager.Instance.SetCurrentState(new ProbeState("town", new List<string>()));
			game.Frames(1);
			// After one frame the pushed state is not current: a GSTransition is, whose state to
			// load reports the town square's screen, and the disconnection flag reads false again.
			Assert.Equal(TRACKING_SCREEN.TRACKING_SCREEN_PIPTOWN, Assert.IsType<GSTransition>(GameStateManager.Instance.CurrentGameState).StateToLoad.GetTrackingScreen());
			Assert.False(TorNetServerManager.Instance.HasDisconected);
		}

		// --- the store ---

		[Fact]
		public void StoreLoadsNoOfflineItemsBuysWithCoinsThroughTheServerAndARealMoneyPurchaseIsUnpaid()
		{
			// 100 coins to spend; game.Online() returns the server object the calls below go
			// through, and game.Until waits for each call's result.
			var profile = game.Profile("{SoftCurrency:100}");
			var server = game.Online();
			var store = StoreManagerComponent.Instance;
			// The config request succeeds yet leaves no General store config.
			Assert.True(game.Until(() => server.SendGetStoreConfig(StoreType.General)).IsSuccess);
			Assert.False(store.HaveStoreConfig(StoreType.General));

			var item = JObject.Parse("{item:'MinifigXP',_id:'xp_pack',quantity:50,billing_methods:[{type:'soft',price:[{currency:'SoftCurrency',price:40}]}]}").ToObject<StoreOfflineItem>();
			// The 40-coin price is taken: 100 - 40 = 60.
			Assert.True(game.Until(() => store.TryPurchaseOfflineItem(StoreType.General, "slot1", item)).IsSuccess);
			Assert.Equal(60, profile.InventoryData.ItemCount("SoftCurrency"));
			// A blind bag whose listing names no quantity (the box's draw decides it) is bought the same way.
			var bag = JObject.Parse("{item:'BlindBagRewards_Common',_id:'BlindBagRewards_Common',billing_methods:[{type:'soft',price:[{currency:'SoftCurrency',price:20}]}]}").ToObject<StoreOfflineItem>();
			// The 20-coin blind bag brings the coins to 60 - 20 = 40.
			Assert.True(game.Until(() => store.TryPurchaseOfflineItem(StoreType.General, "slot2", bag)).IsSuccess);
			Assert.Equal(40, profile.InventoryData.ItemCount("SoftCurrency"));

			lannelia.IAPSystem.TransactionCompletedArgs answer = null;
			// The observer keeps the last transaction result; if it never fires, answer stays null
			// and the final assertion throws.
			OizysManager.Instance.OnlineSystemManager.TransactionCompletedObservers += (s, a) => answer = a;
			OizysManager.GetSystem<lannelia.IAPSystem>().IAPBuy("gems_100", "{}");
			game.Frames(2);
			// The purchase of gems_100 completes with an error result rather than Success.
			Assert.NotEqual(lannelia.IAPError.Success, answer.Result);
		}

		// --- the inbox ---

		[Fact]
		public void InboxIsRefreshedEmptyAndItsScreenIsLeft()
		{
			game.Profile();
			var server = game.Online();
			// The refresh answers with no messages.
			Assert.Empty(game.Until(() => server.RefreshInboxMessages()).messages);
			var states = GameStateManager.Instance;
			var town = new ProbeState("town", new List<string>());
			states.SetCurrentState(town);
			using (app.Context.Scope())
				states.GoToState(new GSInbox());
			// The inbox state runs ten frames before it is popped.
			game.Frames(10);

			states.PopState();
			Assert.Same(town, states.CurrentGameState);
			// After leaving the inbox there are no news notifications.
			Assert.Empty(NotificationManager.Instance.GetListByType(NotificationType.NewsUpdated));
		}

		// --- DLC ---

		[Fact]
		public void DlcManagerInitializesOnALocalCatalogAndInstallsAPackThatTheEngineReads()
		{
			string catalog = Path.Combine(game.Root, "catalog");
			// Pack writes a pack file holding one named entry; this file map assigns
			// CastleLore.txt to castle_pack.
			GameWorld.Pack(Path.Combine(catalog, "dlcfilemap"), "dlcFileMap.json", "{contents:{castle_pack:['Design/CastleLore.txt']}}");
			GameWorld.Pack(Path.Combine(catalog, "castle_pack"), "Design/CastleLore.txt", "walls");
			// The game's start up to its DLC step: profile, online services, then the DLC manager on the catalogue.
			DLCManager Started()
			{
				// The local function repeats the start order each time: profile, online services,
				// then the DLC manager initialized on the catalogue folder.
				game.Profile();
				game.Online();
				var started = DLCManager.Instance;
				// The async initialization is wrapped in a lambda that returns true, giving
				// game.Until a result to wait on.
				game.Until(async () => { await started.Initialize(catalog); return true; });
				return started;
			}
			var dlc = Started();

			// Loading by file path installs the pack that holds the file; AssetStream then reads
			// its contents, walls.
			Assert.True(game.Until(() => dlc.LoadDLCFromFilePath("Design/CastleLore.txt")));
			Assert.True(dlc.IsFileInstalled("Design/CastleLore.txt"));
			using (var reader = new StreamReader(AssetStream.OpenRead("Design/CastleLore.txt")))
				Assert.Equal("walls", reader.ReadToEnd());

			// The catalogue's file map and pack change; the game started again installs them anew and reads the new pack.
			File.Delete(Path.Combine(catalog, "dlcfilemap"));
			File.Delete(Path.Combine(catalog, "castle_pack"));
			GameWorld.Pack(Path.Combine(catalog, "dlcfilemap"), "dlcFileMap.json", "{contents:{castle_pack:['Design/CastleKeep.txt']}}");
			GameWorld.Pack(Path.Combine(catalog, "castle_pack"), "Design/CastleKeep.txt", "towers");
			// Restart begins a new run of the game on the changed catalogue; the second start
			// installs the new map and pack, and towers is read.
			game.Restart();
			dlc = Started();

			Assert.True(game.Until(() => dlc.LoadDLCFromFilePath("Design/CastleKeep.txt")));
			using (var reader = new StreamReader(AssetStream.OpenRead("Design/CastleKeep.txt")))
				Assert.Equal("towers", reader.ReadToEnd());

			// A file map that doesn't parse: the game started again still ends the DLC step of its loading, with no pack for the file.
			File.Delete(Path.Combine(catalog, "dlcfilemap"));
			// The file map's JSON is broken by the unclosed array.
			GameWorld.Pack(Path.Combine(catalog, "dlcfilemap"), "dlcFileMap.json", "{contents:{castle_pack:[}}");
			game.Restart();
			dlc = Started();
			// The start still returns a manager, and the file from the earlier map is not reported
			// installed.
			Assert.False(dlc.IsFileInstalled("Design/CastleKeep.txt"));
		}

		// --- an event battle's entry rules ---

		[Fact]
		public void EventBattleIsOpenWhenTheRequiredMinifigIsHeldAndLockedWhenItIsNot()
		{
			game.Profile();
			MinifigManagerComponent.Instance.UnlockMinifig(GameWorld.Knight);
			// The battle template's restrictions, checked as the campaign map's side panel checks them.
			var restrictions = game.World.CreateObject(game.World.Root, "b1").AddComponent<BattleRestrictions>();
			// No set is required, leaving the figure list as the restriction that changes between
			// calls.
			restrictions.IsSetRequired = false;
			EventEligibility Eligibility(string required)
			{
				// Each call replaces the required figure list, rebuilds the team data and
				// requirements, and checks each requirement against the team before asking for the
				// overall verdict.
				restrictions.RequiredMinifigs = new List<string> { required };
				var team = EventEligibilityUtils.GetEligibleData(restrictions);
				var requirements = EventEligibilityUtils.GetRequirementsList(restrictions);
				requirements.ForEach(r => r.SetupIsRestrictionMet(team, restrictions));
				return EventEligibilityUtils.GetEventEligibility(team, requirements, restrictions);
			}
			// The knight, unlocked above, passes; the wizard, never unlocked, is a hard fail.
			Assert.Equal(EventEligibility.Pass, Eligibility(GameWorld.Knight));
			Assert.Equal(EventEligibility.HardFail, Eligibility(GameWorld.Wizard));
		}

		// --- guilds and PvP, through the server stand-in ---

		[Fact]
		public void GuildSearchFindsNoneAndCreateGoesThroughTheServer()
		{
			game.Profile();
			var server = game.Online();
			// The search succeeds with an empty guild list.
			var search = game.Until(() => server.SearchGuilds());
			Assert.True(search.IsSuccess);
			Assert.Empty(search.Guilds);

			// The guild data is converted to its server form before it is sent; the answer carries
			// guild data back.
			var created = game.Until(() => server.CreateGuild(GuildServerData.CreateFromGuildData(new GuildData { GuildName = "Knights", CountryCode = "ca" })));
			Assert.True(created.IsSuccess);
			Assert.NotNull(created.GuildData);
		}

		[Fact]
		public void PvpOpponentsAreAskedForAndARankFallsIntoItsTierAndTitle()
		{
			game.Profile();
			var server = game.Online();
			// No opponents are returned and the player's PvP rank stays 0.
			Assert.Empty(game.Until(() => server.GetOpponentsFromLeaderboard()));
			Assert.Equal(0, server.MyRankForPVPFight);

			// Ranks 1 and 4 map to tiers 1 and 4, rank 75 to tier 6, whose highest rank is 100,
			// and rank 50000 to tier 12.
			Assert.Equal(1, PvpTierUtils.GetTierFromRank(1));
			Assert.Equal(4, PvpTierUtils.GetTierFromRank(4));
			Assert.Equal(6, PvpTierUtils.GetTierFromRank(75));
			Assert.Equal(12, PvpTierUtils.GetTierFromRank(50000));
			// Tier 8's title key is the silver 2 title.
			Assert.Equal("PVP.TIER_TITLE_SILVER_2", PvpTierUtils.GetTierTitle(8));
			Assert.Equal(100, PvpTierUtils.GetMaxRankForTier(6));
		}

		// A free-energy expiration saved before the game closed and passed since: the profile's load restarts its daily (5).
		[Fact]
		public void AFreeEnergyExpirationThatPassedWhileClosedRestartsItsDailyOnLoad()
		{
			game.Write("Json/Dailies.json", "{achievements:[{id:5,type:'Daily',subtype:'Free',targetValue:1,title:'',description:'',rewards:{Energy:5}}]}");
			var profile = game.Profile();
			// One hour in the past, in Unix seconds, used as the saved timer's end time.
			long passed = DateTimeOffset.UtcNow.AddHours(-1).ToUnixTimeSeconds();
			// The saved data claims daily 5 and a FreeEnergyExpiration end time that has passed;
			// after loading, daily 5 reads unclaimed.
			profile.Deserialize(JObject.Parse("{inventory:{items:{}},achievements:{Claimed:[5]},timers:{Offset:0,EndTimes:{FreeEnergyExpiration:" + passed + "}}}"));
			Assert.False(profile.IsAchievementClaimed(5));
		}

	}
}
