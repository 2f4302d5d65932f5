using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Game.Components.UI;
using Game.Components.UI.Data;
using Game.Components.Profile;
using Ixtarex.Engine;
using Xunit;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.Settings;
using SwfInterface.AgeGatePopup;

namespace Tests
{
	/// <summary>The menu states, entered as the game enters them, on the UI globals and the menu scene's objects.</summary>
	[Collection("GameApplication")]
	public class GameMenuTests : IDisposable
	{
		readonly GameWorld game = new GameWorld();
		public void Dispose() => game.Dispose();

		const string Room = "Templates/Rooms/Room.tx", SetRoom = "Templates/Rooms/SetRoom.tx", ProfileRoom = "Templates/Rooms/ProfileRoom.tx", Battle = "Battles/b1.tx", SelectionRoom = "Templates/Rooms/SelectionRoom.tx";

		/// <summary>The meta world, then the UI globals and the menu scene's objects as the scene holds them, with small room templates.</summary>
		void UI()
		{
			game.Write("Design/Meta.xlsx", GameWorld.MetaSheet + "[LevelGatedContent]\nContentId\tLevelReq\nInbox\t1\nBrick Finder\t1\n");
			game.Write(Room, "{\"Type\":\"GameObject\"}");
			game.Write("Templates/Rooms/MinifigDetailsRoomContents.tx", "{\"Type\":\"GameObject\",\"Children\":[{\"Type\":\"GameObject\",\"Name\":\"MinifigNode\"}]}");
			game.Write(SetRoom, "{\"Type\":\"GameObject\",\"Children\":[{\"Type\":\"GameObject\",\"Name\":\"Camera\",\"Children\":[{\"Type\":\"CameraComponent\"}]}]}");
			game.Write(ProfileRoom, "{\"Type\":\"GameObject\",\"Children\":[{\"Type\":\"GameObject\",\"Name\":\"PlayerProfileCamera\",\"Children\":[{\"Type\":\"CameraComponent\"}]}]}");
			// The scene's audio object, there before the sound manager starts and looks it up.
			game.World.CreateObject(game.World.WorldComponents, "Audio").AddComponent<Ixtarex.VSS.AudioGlobalActorComponent>();
			game.Profile().PlayerProfileRoomTemplate = ProfileRoom;
			game.Global<LegoSetManagerComponent>().SetDetailsRoomTemplate = SetRoom;
			game.Global<LegoSWFComponent>();
			game.Global<GameSoundManager>();
			game.Global<DLCManager>();
			game.Global<GameTasksUpdater>();
			game.Global<InputManagerComponent>();
			game.Global<Game.Components.StoreManagerComponent>();
			var scene = game.World.CreateObject(game.World.Root, "Menus");
			scene.AddComponent<CampaignManagerComponent>();
			scene.AddComponent<ResourceDatabase>();
			var rooms = scene.AddComponent<MultiPurposeRoomController>();
			rooms.GenericRoomTemplate = rooms.MinifigRoomTemplate = Room;
			game.World.CreateObject(game.World.CreateObject(game.World.Root, "Cameras"), "MinifigDetailsCamera").AddComponent<CameraComponent>();
			var ui = game.World.CreateObject(game.World.Root, "UI Controllers");
			ui.AddComponent<FreemiumBarControllerComponent>();
			ui.AddComponent<BottomBarControllerComponent>();
			game.Frames(2);
		}

		/// <summary>The team selection as the campaign map's battle confirm builds it, on a campaign of one battle.</summary>
		GSTeamSelection TeamSelection()
		{
			game.Write(Battle, "{Type:'GameObject',Name:'b1',Children:[{Type:'BattleDefinition',Values:{BattleName:'b1',EnergyCost:1}},{Type:'BattleRestrictions'}]}");
			game.Write("Campaigns/Test.tx", "{Type:'GameObject',Name:'CAMPAIGNS.TEST',Children:[{Type:'Campaign',Values:{Chapters:[{BattleDefTemplates:['" + Battle + "'],CampaignMapTemplate:'Maps/test_map.tx'}]}}]}");
			game.Write(SelectionRoom, "{Type:'GameObject',Children:[{Type:'GameObject',Name:'SelectionScreenBackground',Children:[{Type:'GameObject',Name:'MinifigPositions',Children:[" +
				"{Type:'GameObject',Name:'Minifig1'},{Type:'GameObject',Name:'Guest'}]},{Type:'GameObject',Name:'SetPosition'}]},{Type:'GameObject',Name:'Minifig Selection Camera',Children:[{Type:'CameraComponent'}]}]}");
			foreach (var vfx in new[] { "mf_aura_inactive", "mf_aura_active", "mf_aura_locked", "ally_mf_aura_inactive", "ally_mf_aura_active", "ally_mf_aura_locked", "set_aura_locked" })
				game.Write("Templates/VFX/ui/vfx_loadout_" + vfx + ".tx", "{Type:'GameObject'}");
			var campaigns = CampaignManagerComponent.Instance;
			campaigns.SelectionRoomTemplate = SelectionRoom;
			MultiPurposeRoomController.Instance.TeamSelectionRoomTemplate = Room;
			var campaign = Common.TemplateUtils.CreateObject(campaigns.GameObject, "Campaigns/Test.tx").GetComponent<Campaign>();
			// The chapter keeps its template's values, as the engine sets them, though its class opts in to JSON members.
			Assert.Equal(new[] { Battle }, campaign.Chapters[0].BattleDefTemplates);
			Assert.Equal("Maps/test_map.tx", campaign.Chapters[0].CampaignMapTemplate);
			campaigns.Campaigns.Add(campaign);
			ActionPhaseDataManager.Instance.SetCurrentCampaignBattle(Battle, 0, campaign);
			var battle = new BattleData(campaigns.GameObject, Battle, campaign.Chapters[0], 0, true);
			return new GSTeamSelection(campaigns.GetMinifigSelectionData(battle), battle);
		}

		/// <summary>The view of the top menu, on the layer it names.</summary>
		static UserInterface.MenuView TopView()
		{
			var view = (UserInterface.MenuView)UIMenuManager.Instance.TopMenu.View;
			Assert.Same(UIRootNode.Instance.GetLayer(view.Layer), view.Parent);
			return view;
		}

		/// <summary>A tap as the touch manager makes it: a touch begun and ended, then its tap while still on the stage, on the button's hit zone (a clip without one, on itself).</summary>
		static void Tap(DisplayObjectContainer button)
		{
			var hit = (InteractiveObject)button.GetChildByName("mc_hitzone") ?? button;
			hit.DispatchBeginTouch(new TouchEventArgs(TouchEventArgs.TouchType.BEGIN));
			hit.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.END));
			if (hit.Stage != null)
				hit.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TAP));
		}

		/// <summary>A frame that runs the presses' cancel a state change posts, then frames past the buttons' spam interval (real time).</summary>
		void Settle()
		{
			game.Frames(1);
			System.Threading.Thread.Sleep(SwfInterface.SwfButtonSimple.kSpamIntervalMS + 50);
			game.Frames(2);
		}

		[Fact]
		public void ShopBundleWithATwoUpTileIsBoughtWithItsTwoUpButton()
		{
			UI();
			// The store menu's item list (StoreMenuController.OnSetupView) given one bundle whose tile subcategory ends in "2up".
			var list = new Game.Components.UI.Menus.Shop.ShopItemListController(new SwfInterface.Shop.SwfShopMenuView());
			var item = Newtonsoft.Json.Linq.JObject.Parse("{_id:'b1',category:['bundle_tile_2up'],billing_methods:[{type:'cash',price:[{currency:'Cash',price:5}]}]}").ToObject<Game.Components.StoreOfflineItem>();
			Game.Components.UI.Menus.Shop.StoreItemData bought = null;
			var data = new Game.Components.UI.Menus.Shop.StoreItemData(StoreType.Bundles, "1", item) { Callback = d => bought = d };
			list.SetData(new List<Game.Components.UI.Menus.Shop.StoreItemData> { data });
			game.Frames(1);
			var row = (DisplayObjectContainer)((DisplayObjectContainer)list.Target.List.GetDisplayedItems()[0]).GetChildAt(0);
			Tap(((SwfInterface.Shop.ShopItem)row.GetChildByName("Item_b1")).TwoUpBtn);
			Assert.Same(data, bought);
		}

		[Fact]
		public void EachMenuStateReachesItsScreenWithItsViewOnItsLayer()
		{
			UI();
			var log = new StringWriter();
			var stderr = Console.Error;
			Console.SetError(log);
			try
			{
				// The first scene's loading tasks (as the intro controller starts them, on the states object's transition holder, the
				// loading screen and the screen blur) push the age gate for a profile with no age; an age typed and accepted closes it.
				GameStateManager.Component.GameObject.AddComponent<GSTransitionComponent>();
				game.Global<LoadingScreenControllerComponent>();
				game.Write("PostProcess/ScreenBlur.bdae", "");
				game.Write("PostProcess/PassThrough.bdae", "");
				game.Global<ScreenBlurPostProcessComponent>();
				using (game.App.Context.Scope())
					GameStateManager.Instance.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, new GSIntroScene()));
				// The main menu level's main camera: the default camera, whose ease-in the town square starts (it reads the current state's camera director).
				game.Write("Templates/Main Camera.tx", "{Type:'GameObject',Name:'Main Camera',Children:[{Type:'GameObject',Name:'Camera Holder',Children:[{Type:'CameraComponent'},{Type:'CameraEaseInComponent'}]}]}");
				Common.TemplateUtils.CreateObject(game.World.Root.GetChildByName("Cameras"), "Templates/Main Camera.tx");
				for (int i = 0; i < 200 && !(UIPopupManager.Instance.TopPopup?.View is SwfAgeGatePopupView); i++)
					game.Frames(1);
				var gate = (SwfAgeGatePopupView)UIPopupManager.Instance.TopPopup.View;
				Assert.Same(UIRootNode.Instance.GetLayer(gate.Layer), gate.Parent);
				gate.AgeTF.SetText("30");
				Settle();
				Tap(gate.Btn);
				Assert.Equal(30, PlayerProfile.Instance.ProfileFieldsData.GetPlayerAge());
				// The popup is closed and the loading goes on (the DLC catalogue, the town square's pack and level) to the town square's screen.
				Assert.Equal(0, UIPopupManager.Instance.ActivePopupCount);
				for (int i = 0; i < 200 && GameStateManager.Instance.CurrentGameState is GSTransition; i++)
					game.Frames(1);
				Assert.Equal(TRACKING_SCREEN.TRACKING_SCREEN_PIPTOWN, GameStateManager.Instance.CurrentGameState.GetTrackingScreen());
				Assert.True(BottomBarController.Instance.Visible);

				// On the town square, a tap on the news button inside the top bar's player panel opens the inbox, not the profile;
				// back on the town square, a tap on the panel (its background) opens the profile.
				var panel = FreemiumBarController.Instance.PlayerModule;
				Settle();
				Tap(panel.NewsBtn);
				Assert.IsType<GSInbox>(GameStateManager.Instance.CurrentGameState);
				Settle();
				Tap(FreemiumBarController.Instance.BackBtn);
				Assert.Equal(TRACKING_SCREEN.TRACKING_SCREEN_PIPTOWN, GameStateManager.Instance.CurrentGameState.GetTrackingScreen());
				Settle();
				Tap(panel.BG);
				Assert.IsType<GSPlayerProfile>(GameStateManager.Instance.CurrentGameState);
				game.Frames(1);
				Assert.Equal(UserInterface.UILayer.Menu, Assert.IsType<SwfInterface.PlayerProfile.SwfPlayerProfileMenuView>(TopView()).Layer);

				var states = new GameState[] {
					new GSSettings(), new GSCredits(), new GSCampaignSelection(), new GSMinifigCollection(), new GSStore(), new GSInbox(),
					new GSActivities(), new GSResourceFinder(GameWorld.Knight), new GSSetDetailsMode(GameWorld.Castle, false),
					new GSMinifigDetails(GameWorld.Knight, new List<CollectionMinifigUIData> { new CollectionMinifigUIData(GameWorld.Knight) }),
					TeamSelection() };
				foreach (var state in states)
				{
					Assert.Same(state, GameStateManager.Instance.SetCurrentState(state));
					game.Frames(1);
					Assert.Equal(UserInterface.UILayer.Menu, TopView().Layer);
				}
				GameStateManager.Instance.ClearStates();
			}
			finally { Console.SetError(stderr); }
			// The blank art logs missing clips and images; no exception is logged.
			Assert.DoesNotContain("Exception:", log.ToString());
		}

		[Fact]
		public void GearUpPopupOfAFigureWithoutAnAnimationBinderGoesToItsIdleClipWhenTheRankUpClipEnds()
		{
			UI();
			// The details room as the figure details screen fills it: the figure, whose model has no animation binder, and its details object.
			const string DetailsRoom = "Templates/Rooms/MinifigDetailsRoomContents.tx";
			game.Write(DetailsRoom, "{Type:'GameObject',Children:[{Type:'GameObject',Name:'MinifigNode',Children:[{Type:'GameObject',Name:'Figure'},{Type:'GameObject',Name:'Details',Children:[{Type:'EmbeddedAnimatorComponent'}]}]}]}");
			game.Write("Templates/VFX/minifigs/vfx_minifig_rank_up_scene.tx", "{Type:'GameObject'}");
			MinifigManagerComponent.Instance.UnlockMinifig(GameWorld.Knight);
			var details = MultiPurposeRoomController.Instance.GetOrAddRoom(DetailsRoom).GetChildByName("MinifigNode").Children.ElementAt(1).GetComponent<EmbeddedAnimatorComponent>();
			// The popup as the details screen shows it after a gear tier (MinifigDetailsMenuController.ShowGearUpPopup); the details
			// animator's rank-up clip ends on the next frame.
			var popup = new MinifigGearUpPopupController();
			popup.SetRoom(DetailsRoom);
			popup.PushOnTop(new UserInterface.PopupPushParams(false) { RequiresOverlay = false, BlurScreen = false, AnimatePopUp = false });
			Assert.True(popup.Play(new MinifigGearUpPopupController.GearUpPopupParams(GameWorld.Knight, 10, 12, new MinifigGearTierInfo { Tier = 1 })));
			game.Frames(2);
			Assert.True(details.Loop);
		}

		[Fact]
		public void SettingsCreditsButtonGoesToCreditsAndTheBackModuleReturns()
		{
			UI();
			var settings = GameStateManager.Instance.SetCurrentState(new GSSettings());
			Settle();

			Tap(((SwfSettingsMenuView)settings.SettingsMenu.View).GLConnect.CreditsBtn);
			Assert.IsType<GSCredits>(GameStateManager.Instance.CurrentGameState);
			Assert.IsType<SwfInterface.Credits.SwfCreditsMenuView>(TopView());
			Settle();

			Tap(FreemiumBarController.Instance.BackBtn);
			Assert.Same(settings, GameStateManager.Instance.CurrentGameState);
			Assert.Same(settings.SettingsMenu.View, TopView());
			GameStateManager.Instance.ClearStates();
		}

		// The set details screen's panel for an owned set (the description panel, over the HUD) and for a
		// locked one (the locked panel, on the tutorial layer) places the description below its set's title.
		[Theory]
		[InlineData(true, UserInterface.UILayer.OverHud)]
		[InlineData(false, UserInterface.UILayer.Tutorial)]
		public void SetPanelPlacesTheDescriptionBelowTheTitleOfTheSetItShows(bool owned, UserInterface.UILayer layer)
		{
			UI();
			// A meta sheet whose set has its name's text, loaded as the scene's database loads it.
			game.Write("Design/Meta2.xlsx", GameWorld.MetaSheet.Replace("[Sets]\nStoreId\tLocSingular", "[Sets]\nStoreId\tSetNameLoc"));
			GameDatabase.Instance.MetaDatabasePath = "Design/Meta2.xlsx";
			if (owned)
				PlayerProfile.Instance.LegoSetsProfileData.UnlockSet(GameWorld.Castle);
			GameStateManager.Instance.SetCurrentState(new GSSetDetailsMode(GameWorld.Castle, false));
			game.Frames(1);
			// The panel opened with the screen; the set has no tag badges.
			var panel = UIRootNode.Instance.GetLayer(layer).Children.OfType<SwfInterface.DescriptionPanel.SwfDescriptionPanelMenuView>().Single();
			Assert.NotEqual(0, panel.TitleTF.RawTextField.TextHeight);
			Assert.Equal(panel.TitleTF.Y + panel.TitleTF.RawTextField.TextHeight + 10, panel.FlavourTF.Y);
			GameStateManager.Instance.ClearStates();
		}

		// The set dioramas, entered from the resource finder's explore button on an owned set's card: the bottom bar's camera
		// button frees the camera (the top bar hides) and its cancel button brings the cards back (the top bar shows).
		[Fact]
		public void DioramaCameraButtonHidesTheTopBarAndItsCancelButtonShowsIt()
		{
			game.Write("Design/Sets/" + GameWorld.Castle + ".xlsx", "[Rewards]\nItem\tAmount\tWeight\tIsKeyItem\tPointsOfInterest\n" + GameWorld.Knight + "\t1\t1\tfalse\t0\n");
			UI();
			PlayerProfile.Instance.LegoSetsProfileData.UnlockSet(GameWorld.Castle);
			PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(FlaggedEventsType.ArchwayBuilt);
			game.Write("Templates/Dioramas/City.tx", "{Type:'GameObject',Name:'City',Children:[{Type:'GameObject',Name:'Sets'}]}");
			game.Write("Templates/Dioramas/Dioramas.tx", "{Type:'GameObject',Name:'Set Dioramas',Children:[{Type:'SetDioramaController',Values:{SetsDioramaCamera:{'$ref':'Camera'}," +
				"Dioramas:[{Theme:'City',Template:'Templates/Dioramas/City.tx'}]}},{Type:'GameObject',Name:'Camera',Children:[{Type:'CameraComponent'},{Type:'CameraEaseInComponent'}]}]}");
			Common.TemplateUtils.CreateObject(game.World.Root, "Templates/Dioramas/Dioramas.tx");
			GameStateManager.Instance.SetCurrentState(new GSResourceFinder(GameWorld.Knight));
			game.Frames(1);
			var card = TopView().EnumerateAllChildren<SwfInterface.ResourceFinder.SwfResourceSourceCard>().Single(c => c.SetCardModule.Button.Data != null);
			Settle();
			Tap(card.SetCardModule.Button);
			for (int i = 0; i < 50 && GameStateManager.Instance.CurrentGameState.GetTrackingScreen() != TRACKING_SCREEN.TRACKING_SCREEN_NEIGHBOURHOODS; i++)
				game.Frames(1);
			var bar = UIRootNode.Instance.GetLayer(UserInterface.UILayer.Hud).Children.OfType<SwfInterface.SetDiorama.BottomButtonsContainer>().Single();
			Settle();
			Tap(bar.CameraBtn);
			Assert.False(FreemiumBarController.Instance.Visible);
			Settle();
			Tap(bar.CancelBtn);
			Assert.True(FreemiumBarController.Instance.Visible);
		}
	}
}
