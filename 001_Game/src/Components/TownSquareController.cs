/*
 * Runs the town square hub screen. Each frame it projects anchor children to screen space to place
 * signs over built buildings and build buttons over buildable ones. Taps on buildings are routed
 * by build state: a buildable one plays its construction animation, a built one starts a camera
 * transition that fades out into another game state, and a locked one shows a popup. It also
 * rebuilds the set display planes when activated or when a set unlocks. mTransitionCam and
 * IsAnimatingBuilding are shared gates: while either is set, new clicks are ignored. OnStart
 * records the camera transforms that OnActivate later restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using Game.Components.UI;


namespace Game.Components
{
	[Component("Game/Town Square/TownSquareController", false)]
	class TownSquareController: GameComponent
	{
		public const string kTownSquareName = "TownSquare";
		public const string kBuildLabelAnchors = "BuildingLabelAnchors";
		const string kBuildButtonAnchors = "BuildButtonLabelAnchors";
		const string kTransitionHomeCamera = "Home_Camera";
		/// <summary>
		/// Looked up through the world on every access, so it yields null whenever
		/// GameApplication.Instance is null.
		/// </summary>
		public static TownSquareController Instance { get { return GameApplication.Instance?.World.GetActiveComponent<TownSquareController>(); } }
		public List<RandomizedMinifigComponent> RandomComponents { get; set; } = new List<RandomizedMinifigComponent>();
		public GameObject MajistoObject { get; set; }

		public List<TownSquareObjectComponent> TownSquareObjects { get; set; } = new List<TownSquareObjectComponent>();
		/// <summary>
		/// Keyed by building type; AddTownSquareBuildingObject overwrites an existing entry for the
		/// same type rather than adding a duplicate.
		/// </summary>
		Dictionary<TownSquareObjectType, GameObject> mTownSquareBuildings = new Dictionary<TownSquareObjectType, GameObject>();
		public IReadOnlyDictionary<TownSquareObjectType, GameObject> TownSquareBuildings { get => mTownSquareBuildings; }

		[System.ComponentModel.Browsable(false)]
		public bool ShouldUpdateBuildings { get; set; } = false;

		[FileName("Template", "*.tx")]
		public string CameraTransitionsTemplate { get; set; }

		/// <summary>
		/// Non-null from the moment GotoBuilding spawns the transition template until
		/// CleanUpCameraTween or OnTransitionCamFinished destroys it.
		/// </summary>
		GameObject mTransitionCam = null;
		HomeSignHudController mSetSignsUI = new HomeSignHudController();

		public bool SignUIVisibility
		{
			get
			{
				// The getter tolerates a null controller and reports false, but the setter
				// dereferences it directly.
				return mSetSignsUI?.Visible ?? false;
			}

			set
			{
				mSetSignsUI.Visible = value;
			}
		}

		/// <summary>
		/// Applied as the transition animator's TimeScale, and also used in GotoBuilding to stretch
		/// the clip length that the camera blend is based on.
		/// </summary>
		public float CameraTransitionBlendTimeScale { get; set; }

		[Range(0.0, 1.0)]
		public float CameraTransitionBlendEndPoint { get; set; }

		public override void OnStart()
		{
			this.GameObject.Name = kTownSquareName;
			PlayerProfile.Instance.LegoSetsProfileData.OnSetUnlocked += SetUnlocked;
			PlayerProfile.Instance.ProfileFieldChangedEvent += PlayerLevelUp;
			GameStateManager.Instance.mShouldShowCannotGoBack = false;
			mSetSignsUI.OnInit();
			// Build-button taps from the sign UI go through the same click handler as world
			// touches, so they obey the same transition and animation gates.
			mSetSignsUI.OnBuildButtonTapped += OnTownSquareObjectClicked;
			GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_no_battle");
			GameSoundManager.Instance.GlobalAudioActor.SetState("state_environments", "menu");
			// Captured so OnActivate can put the lobby camera back where it started after
			// returning from another state.
			mMainCamWorldStart = World.MainCamera.GameObject.Parent.WorldTransform;
			mCamHolderLocalStart = World.MainCamera.GameObject.LocalTransform;
		}

		public override void OnStop()
		{
			mSetSignsUI.OnDestroy();
			PlayerProfile.Instance.LegoSetsProfileData.OnSetUnlocked -= SetUnlocked;
			PlayerProfile.Instance.ProfileFieldChangedEvent -= PlayerLevelUp;
			base.OnStop();
		}

		public override void OnUpdate()
		{
			UpdateSignsUI();
		}

		public void UpdateSignsUI()
		{
			if (mSetSignsUI == null)
				return;
			// Converts the screen size into UI units; for example, a 1920x1080 screen at a UI
			// scale of 2 gives a 960x540 scene size, which WorldToScreen uses so sign positions
			// match the scaled UI.
			Vector2 sceneSize = GameApplication.Instance.World.GetScreenSize() / new Vector2((float)UIRootNode.Instance.Scale.X, (float)UIRootNode.Instance.Scale.Y);

			GameObject buildLabelAnchors = this.GameObject.GetChildByName(kBuildLabelAnchors);
			foreach (GameObject child in buildLabelAnchors.Children)
			{
				TownSquareObjectType type = TownSquareObjectType.None;
				// Anchor children are named after TownSquareObjectType members; a child whose name
				// yields None is not tied to a building and is skipped.
				Enum.TryParse(child.Name, out type);
				if (type == TownSquareObjectType.None)
					continue;
				BuildObjectAnimationComponent.BuildState state = TownSquareBuildObjectManager.Instance.GetState(type);
				// Signs appear only over Built buildings, while the second loop places build
				// buttons only over Buildable ones.
				if (state != BuildObjectAnimationComponent.BuildState.Built)
					continue;
				// Recomputed every frame so the labels track the camera as it moves.
				Vector2 pos = World.MainCamera.WorldToScreen(child.WorldPosition, sceneSize);
				mSetSignsUI.AddOrUpdateSign(type, pos);
			}

			GameObject buttonLabelAnchors = this.GameObject.GetChildByName(kBuildButtonAnchors);
			foreach (GameObject child in buttonLabelAnchors.Children)
			{
				TownSquareObjectType type = TownSquareObjectType.None;
				Enum.TryParse(child.Name, out type);
				if (type == TownSquareObjectType.None)
					continue;
				BuildObjectAnimationComponent.BuildState state = TownSquareBuildObjectManager.Instance.GetState(type);
				if (state != BuildObjectAnimationComponent.BuildState.Buildable)
					continue;
				Vector2 pos = World.MainCamera.WorldToScreen(child.WorldPosition, sceneSize);
				mSetSignsUI.AddOrUpdateBuildButton(type, pos);
			}
		}

		public bool GetIsAnimatingBuilding()
		{
			return IsAnimatingBuilding;
		}

		/// <summary>
		/// Undoes what OnActivate sets up (sign UI and touch callback); the two must stay paired or
		/// touches would be handled twice after reactivation.
		/// </summary>
		public override void OnDeactivate()
		{
			mSetSignsUI?.OnDestroy();
			World.GetInputManager().TouchEventCallback -= OnTouchEvent;
			base.OnDeactivate();
		}

		public void AddTownSquareBuildingObject(TownSquareObjectType type, GameObject obj)
		{
			mTownSquareBuildings[type] = obj;
		}

		bool IsAnimatingBuilding = false;
		public void OnTownSquareObjectClicked(TownSquareObjectType clickedObjectType)
		{
			// Drops taps while a camera transition or a construction animation is still running.
			if (mTransitionCam != null || IsAnimatingBuilding)
				return;

			switch (TownSquareBuildObjectManager.Instance.GetState(clickedObjectType))
			{
				case BuildObjectAnimationComponent.BuildState.Buildable:
					ConstructBuilding(clickedObjectType);
					break;
				case BuildObjectAnimationComponent.BuildState.Built:
					GotoBuilding(clickedObjectType);
					break;
				case BuildObjectAnimationComponent.BuildState.Locked:
					string message;
					// The message is chosen in order: first age eligibility, then for non-Sets
					// buildings the level gate; for example, Guilds with a LevelGatedContent entry
					// of 10 shows the level-needed text with "Guilds" and 10, and a requirement of
					// 0 or less shows the tutorial text.
					if (!PlayerProfile.Instance.IsEligibleToPlayFeature(clickedObjectType))
					{
						message = Game.Localization.ENTRY.FEATURE_LOCKED_UNDERAGED;
					}
					else if (clickedObjectType != TownSquareObjectType.Sets)
					{
						//this building is unlocked by playing the tutorial or by reaching its level requirement
						int levelToUnlock = GetFeatureLevelRequirement(clickedObjectType);
						if (levelToUnlock > 0)
						{
							//the building is gated by level requirements
							message =  GameApplication.Instance.World.GetLocalization().FormatString(Game.Localization.ENTRY.FEATURE_LOCKED_LEVEL_NEEDED, clickedObjectType.ToString(), levelToUnlock);
						}
						else
						{
							//the building is unlocked by completing the tutorial
							message = Game.Localization.ENTRY.PLAY_TUTORIAL_UNLOCK;
						}
					}
					else
					{
						//the building is locked due to not being build yet
						message = Game.Localization.ENTRY.BUILD_EVENT;
					}

					Game.Components.UI.LockedPopupController.SpawnGeneric(Game.Localization.ENTRY.FEATURE_LOCKED,
						message, 
						null);
					break;
			}
		}
		void GotoBuilding(TownSquareObjectType clickedObjectType)
		{
			// The template is created as a child of this object; its animator events drive
			// CleanUpCameraTween, which ends the transition.
			mTransitionCam = TemplateUtils.CreateObject(GameObject, CameraTransitionsTemplate);
			EmbeddedAnimatorComponent animator = mTransitionCam.GetComponent<EmbeddedAnimatorComponent>();
			animator.TimeScale = CameraTransitionBlendTimeScale;
			animator.EventHandlers += CleanUpCameraTween;

			GameObject to = mTransitionCam.GetChildByName(kTransitionHomeCamera);

			switch (clickedObjectType)
			{
				case TownSquareObjectType.Sets:
					{
						GameSoundManager.Instance.PlaySound("play_menu_sets");
						animator.SetCurrentClip("diorama_in");
						// Sets goes straight to the diorama state inside the fade callback, while
						// the other cases store mStateToPush and let TransitionToNextScreen switch
						// to it; the fade length is the clip length truncated to int.
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							GameStateManager.Instance.GoToState<GSSetDioramaMode>(new GSSetDioramaMode(SetDioramaController.Instance.DefaultDiorama));
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.Campaigns:
					{
						// Stored in a field because the fade callback runs later and
						// TransitionToNextScreen reads it then.
						mStateToPush = new GSCampaignSelection();
						animator.SetCurrentClip("campaign_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_campaign_play");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.Shop:
					{
						mStateToPush = new GSStore();
						animator.SetCurrentClip("shop_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_shop_enter");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.PvP:
					{
						mStateToPush = new GSPvpSelection();
						animator.SetCurrentClip("pvp_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_pvp");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.Challenges:
					{
						mStateToPush = new GSChallengeSelection();
						animator.SetCurrentClip("challenges_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_campaign_play");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.Guilds:
					{
						mStateToPush = new GSGuild();
						animator.SetCurrentClip("guilds_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_guilds");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
				case TownSquareObjectType.Events:
					{
						mStateToPush = new GSEventSelection();
						animator.SetCurrentClip("event_in");
						UI.FadeToBlackControllerComponent.Instance.FadeToBlack(() => {
							TransitionToNextScreen("play_menu_campaign_play");
						}, (int)animator.CurrentClipLength, .8f);
						break;
					}
			}

			// The animator is advanced by zero time before CurrentClipLength is read below.
			animator.FakeUpdate(0.0f);
			float adjustedCliplength = animator.CurrentClipLength / animator.TimeScale;
			// For example, a clip length of 2000 with TimeScale 0.5 gives 4000; with an end point
			// of 0.5 that is 2000, and dividing by 1000 passes 2 to the tween.
			float blendendpoint = (CameraTransitionBlendEndPoint * adjustedCliplength) / 1000f;
			// Blends the main camera from its current world transform to the Home_Camera child;
			// when the blend ends, OnTweenComplete hands control to that camera.
			World.MainCamera.GameObject.GetOrAddComponent<DynamicTweenTransformAction>().StartTween(
				new TweenTransform(World.MainCamera.GameObject.WorldTransform),
				to, blendendpoint,
				OnTweenComplete);
		}

		void ConstructBuilding(TownSquareObjectType clickedObjectType)
		{
			BuildObjectAnimationComponent buildObject = TownSquareBuildObjectManager.Instance.GetBuildObject(clickedObjectType);
			if (buildObject != null)
			{
				// Input is blocked and the flag is set before Play, then both are reset only in
				// the OnBuildComplete handler, so a construction that never completes leaves
				// clicks blocked.
				IsAnimatingBuilding = true;
				LobbyCameraController lcc = World.MainCamera.GameObject.Parent.GetComponent<LobbyCameraController>();

				if (lcc != null)
				{
					lcc.SetState(LobbyCameraController.StateID.BlockInput, true);
				}

				buildObject?.Play();
				buildObject.OnBuildComplete += () => 
				{
					if (lcc != null)
					{
						lcc.SetState(LobbyCameraController.StateID.BlockInput, false);
					}

					IsAnimatingBuilding = false;
				};
			}
		}

		private int GetFeatureLevelRequirement(TownSquareObjectType townSquareObject)
		{
			// TryGetValue writes 0 into the out value when the key is missing, so gated types
			// without an entry return 0; only unlisted types such as Campaigns or Shop keep -1.
			// Both cases lead the caller to the tutorial message.
			int levelRequirement = -1;
			switch (townSquareObject)
			{
				case TownSquareObjectType.Sets:
					GameDatabase.Instance.LevelGatedContent.TryGetValue("Sets", out levelRequirement);
					return levelRequirement;
				case TownSquareObjectType.Challenges:
					GameDatabase.Instance.LevelGatedContent.TryGetValue("Challenges", out levelRequirement);
					return levelRequirement;
				case TownSquareObjectType.Guilds:
					GameDatabase.Instance.LevelGatedContent.TryGetValue("Guilds", out levelRequirement);
					return levelRequirement;
				case TownSquareObjectType.PvP:
					GameDatabase.Instance.LevelGatedContent.TryGetValue("PvP", out levelRequirement);
					return levelRequirement;
				case TownSquareObjectType.Events:
					GameDatabase.Instance.LevelGatedContent.TryGetValue("Events", out levelRequirement);
					return levelRequirement;
				default:
					return levelRequirement;
			}
		}

		void OnTweenComplete()
		{
			if (mTransitionCam != null)
			{
				GameObject to = mTransitionCam.GetChildByName(kTransitionHomeCamera);
				CameraComponent cam = to.GetComponent<CameraComponent>();
				EmbeddedAnimatorComponent animator = mTransitionCam.GetComponent<EmbeddedAnimatorComponent>();
				// Once the blend is done, the transition clip continues at normal speed, and the
				// Home_Camera is pushed so it becomes the active view.
				animator.TimeScale = 1.0f;
				CameraDirectorComponent.Instance.PushCamera(cam);
			}
		}

		void OnTouchEvent(TouchEventArgs obj)
		{
			// Because && binds tighter than ||, this returns on any MOVE event and on any non-END
			// event not aimed at the stage; END events always go through to hit testing.
			if (obj.Target != UIRootNode.Instance.Stage && obj.Type != TouchEventArgs.TouchType.END || obj.Type == TouchEventArgs.TouchType.MOVE)
				return;

			List<TownSquareObjectComponent> hits = new List<TownSquareObjectComponent>();

			TownSquareObjects.ForEach(t =>
			{
				if (t.CheckObjectTouched(obj))
					hits.Add(t);
			});

			if (hits.Any())
			{
				// When several objects report a hit, the one earliest in TownSquareObjects wins,
				// so list order sets touch priority.
				TownSquareObjectComponent foremost = hits.First();

				if (foremost != null)
				{
					foremost.ProcessObjectTouched(obj);
				}
			}
		}

		/// <summary>
		/// Filled in OnStart and applied in OnActivate only when the recorded translation is not
		/// zero.
		/// </summary>
		Transform mMainCamWorldStart;
		Transform mCamHolderLocalStart;
		void CleanUpCameraTween(object sender, AnimatorEventArgs e)
		{
			EmbeddedAnimatorComponent animator = mTransitionCam.GetComponent<EmbeddedAnimatorComponent>();
			animator.EventHandlers -= CleanUpCameraTween;

			// Pops the camera pushed by OnTweenComplete, then destroys the template; clearing the
			// field reopens OnTownSquareObjectClicked to new taps.
			CameraDirectorComponent.Instance.PopCamera();
			mTransitionCam.Destroy();
			mTransitionCam = null;
		}

		/// <summary>
		/// Destroys the transition template and clears the field, but does not pop a camera the way
		/// CleanUpCameraTween does.
		/// </summary>
		public void OnTransitionCamFinished(object sender, AnimatorEventArgs e)
		{
			mTransitionCam.Destroy();
			mTransitionCam = null;
		}

		void TransitionToNextScreen(string soundId)
		{
			var gameStateMgr = GameStateManager.Instance;

			if (gameStateMgr != null)
			{
				GameSoundManager.Instance.PlaySound(soundId);
				// The sign UI is destroyed after the state switch; OnActivate runs OnInit again
				// when the town square becomes active.
				gameStateMgr.GoToState<GameState>(mStateToPush);
				mSetSignsUI.OnDestroy();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Remove the OnlineSystem observer
			if (OizysManager.Instance?.OnlineSystemManager != null)
			{
				// Removes the observer that OnActivate adds.
				OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers -= OnCrmRefreshed;
			}
		}

		GameState mStateToPush;
		public override void OnActivate()
		{
			base.OnActivate();
			
			// Set planes are rebuilt from the profile each time the screen activates, so unlocks
			// made elsewhere appear on return.
			UpdateSetState();
			SignUIVisibility = true;
			mSetSignsUI.OnInit();
			World.GetInputManager().TouchEventCallback += OnTouchEvent;

			// Add the Online System observer
			if (OizysManager.Instance?.OnlineSystemManager != null)
			{
				OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers += OnCrmRefreshed;
			}

			// Inbox changes that need notification display
			InboxProfileData.UpdateInboxNotifications();

			// A zero translation is treated as a start transform with no position, and the default
			// camera is left as it is.
			if (mMainCamWorldStart.Translation != Vector3.Zero)
			{
				CameraDirectorComponent.Instance.DefaultCamera.GameObject.Parent.WorldTransform = mMainCamWorldStart;
				CameraDirectorComponent.Instance.DefaultCamera.GameObject.LocalTransform = mCamHolderLocalStart;
			}
		}

		void OnCrmRefreshed(object sender, EventArgs e)
		{
			// Inbox changes from the CRM that need notification display
			InboxProfileData.UpdateInboxNotifications();
		}

		void RandomizeMinifigs()
		{
			// Keys are drawn without replacement, so each randomized component gets a distinct
			// unlocked minifig; for example, with 3 unlocked and 5 components, only the first 3
			// are initialized.
			List<string> taces = PlayerProfile.Instance.UnlockedMinifigs.Keys.ToList();
			Random r = new Random();
			foreach (var v in RandomComponents)
			{
				if (taces.Count > 0)
				{
					int index = r.Next(taces.Count);
					string tace = taces[index];
					taces.RemoveAt(index);

					v.Initialize(tace);
				}
			}
		}

		void PlayerLevelUp(ProfileFieldType type, long previous, long current)
		{
			if(type == ProfileFieldType.Level)
			{
				ShouldUpdateBuildings = true;
			}
		}

		/// <summary>
		/// Any set unlock triggers a full rebuild of all set planes instead of placing only the new
		/// set.
		/// </summary>
		public void SetUnlocked(LegoSetsProfileData data, SetItem item)
		{
			UpdateSetState();
		}

		public void UpdateSetState()
		{
			// Every child of every slot under SetLocations is destroyed first, so repeated calls
			// do not stack planes.
			GameObject root = this.GameObject.GetChildByName("SetLocations");

			if (root != null)
			{
				// clear
				foreach (var slot in root.Children)
				{
					foreach (var setObj in slot.Children)
					{
						setObj.Destroy();
					}
				}

				DoSetAssignment(root.GetChildByName("Set_Node_Small"), SlotSize.Small);
				DoSetAssignment(root.GetChildByName("Set_Node_Medium"), SlotSize.Medium);
				DoSetAssignment(root.GetChildByName("Set_Node_Large"), SlotSize.Large);
			}
		}

		void DoSetAssignment(GameObject node, SlotSize size)
		{
			if (node != null)
			{
				List<LegoSetData> ulSets = PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.ToList();

				// With no unlocked sets the node stays empty; otherwise the last-used set for this
				// size wins, else a random unlocked set whose SlotSize matches.
				if (ulSets.Count > 0)
				{
					// Deferred query, evaluated only on the fallback path at the Where call.
					IEnumerable<SetItem> filterdBasedOnDB =
									ulSets.Select(legoSet => GameDatabase.Instance.TryGetSetItem(legoSet.StoreID));

					SetItem baseSetItemToAssign = PlayerProfile.Instance.LegoSetsProfileData.TryGetLastUsedLegoSet(size);
					if (baseSetItemToAssign != null)
					{
						AssignSetPlane(node, baseSetItemToAssign);
					}
					else
					{
						AssignSetPlane(node, GetRandomSetPlane(filterdBasedOnDB.Where(item => item.SlotSize == size).ToList()));
					}
				}
			}
		}

		SetItem GetRandomSetPlane(List<SetItem> legoSets)
		{
			// Returns null for an empty list, which AssignSetPlane treats as nothing to place.
			if (legoSets.Count() > 0)
			{
				Random r = new Random();
				int index = r.Next(legoSets.Count());
				return legoSets.ElementAt(index);
			}

			return null;
		}

		void AssignSetPlane(GameObject node, SetItem legoSet)
		{
			if (node != null && legoSet != null)
			{
				// The plane template is derived from the set template path, for example "Foo.tx"
				// becomes "Foo_Plane.tx".
				string planeName = legoSet.SetTemplate.Replace(".tx", "_Plane.tx");
				TemplateUtils.CreateObject(node, planeName);
			}
		}
	}
}
