/*
 * Runs the guild hall screen. On start it shows the guild navigation menu, loads the guild room
 * and swaps in its camera, and spawns up to eight shared minifigs from the player's guild at named
 * nodes in that room. Each menu selection plays a sound and moves to another game state: create,
 * manage, search, store or minifig sharing. Each minifig is a nested GuildMinifigObject that loads
 * its model asynchronously, then loads a details object, and plays an idle loop. On stop the
 * minifigs are destroyed before the room, and the menu handlers hooked at start are unhooked.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components.UI;
using Game.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
	public class GSGuild : GameState
	{
		/// <summary>
		/// Created once with the state. Push at start and Pop at stop bracket the menu's lifetime,
		/// while AnimatePush and AnimatePop follow resume and suspend.
		/// </summary>
		private GuildNavigationMenuController Controller { get; } = new GuildNavigationMenuController();
		/// <summary>
		/// Filled at start; on stop each entry is destroyed and then the list is emptied.
		/// </summary>
		private List<GuildMinifigObject> SpawnedMinifigs = new List<GuildMinifigObject>();
		
		private GameObject mCurrentRoom = null;
		
		private GameObject mCamera = null;
		
		public GSGuild()
		{
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD;
			PointcutLocation = "Guild";
		}

		protected override void OnStateUpdated()
		{
		    base.OnStateUpdated();
		}

		protected override void OnStateStarted()
		{
		    base.OnStateStarted();
		    // Loads the guild hall tutorials here; TransitionToRoom starts them later, either
		    // after the camera ease-in or at once.
		    TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.GuildHall, true);
		    Controller.Push();
		    Controller.Hide(false); // State States manage this to avoid a flash
		    
		    // Create 3D Environment.
		    TransitionToRoom();
		    
		    // Spawn Shared Minifigs.
		    GameObject nodes = mCurrentRoom.GetChildByName("Nodes");
		    
		    // The spawn nodes come from the room that TransitionToRoom just stored. Without guild
		    // data nothing is spawned and the list stays empty.
		    var guild = TorNetServerManager.Instance.MyGuildData;
		    if (guild != null)
		    {
		        // Collects the distinct store ids of minifigs shared in the guild pool.
		        var storeIds      = new List<string>();
		        foreach (string credential in TorNetServerManager.Instance.MyGuildData.SharedMinifigs.Keys)
		        {
		            foreach (KeyValuePair<string, MinifigData> kvp in TorNetServerManager.Instance.MyGuildData.SharedMinifigs[credential])
		            {
		                // A minifig counts only if its inner key matches the Credential of an
		                // entry in Members, so pool entries of players not in the list are
		                // skipped. Contains keeps each store id once, even when several members
		                // share the same minifig.
		                GuildMemberData md = TorNetServerManager.Instance.MyGuildData.Members.Find((x) => x.Credential == kvp.Key);
		                if (md != null && !storeIds.Contains(kvp.Value.StoreId))
                            storeIds.Add(kvp.Value.StoreId);
		            }
		        }
		
		        // Caps spawns at eight: 11 distinct ids spawn 8, 3 ids spawn 3, and none spawns
		        // nothing.
		        int minifigCountToSpawn = storeIds.Count < 8 ? storeIds.Count : 8;
		
		        var random = new FastRandom();
		        // Shuffling before taking the first entries picks a random subset when more than
		        // eight ids qualify.
		        storeIds.Shuffle(new System.Random());
		
		        // Minifig i goes to the node named "Node{i + 1}", so the first goes to Node1 and
		        // the eighth to Node8.
		        for (int i = 0; i < minifigCountToSpawn; ++i)
		            SpawnedMinifigs.Add(new GuildMinifigObject(storeIds[i], nodes.GetChildByName($"Node{i + 1}")));
		    }
		    
		    // Hook Events.
		    Controller.OnCreateSelected   += OnCreateSelected;
		    // These handlers are hooked after the room and minifigs exist, and OnStateStopped
		    // removes the same five.
		    Controller.OnManageSelected   += OnManageSelected;
		    Controller.OnSearchSelected   += OnSearchSelected;
		    Controller.OnShopSelected     += OnShopSelected;
		    Controller.OnExchangeSelected += OnExchangeSharedMinifigSelected;
		}

		/// <summary>
		/// Hands the room back to the shared room controller and clears the field, so a second call
		/// does nothing.
		/// </summary>
		void DestroyCurrentRoom()
		{
			if((mCurrentRoom) != null)
			{
			    MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
			    mCurrentRoom = null;
			}
		}

		/// <summary>
		/// Gets the guild room from the shared room controller by its contents and room templates,
		/// then replaces the current camera with the room's "GuildCamera". Tutorials start once its
		/// ease-in finishes, or immediately when the room has no such camera. It is called from
		/// both start and resume, and if no room comes back, neither the camera nor the tutorials
		/// change.
		/// </summary>
		private void TransitionToRoom()
		{
		    mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/GuildRoomContents.tx", "Templates/Rooms/GuildRoom.tx");
		    if (mCurrentRoom != null)
		    {
		        // ease in
		        mCamera = mCurrentRoom.GetChildByName("GuildCamera");
		        if (mCamera != null)
		        {
		            // Popping before pushing makes the guild camera replace the previous top
		            // camera instead of stacking on it.
		            CameraDirector.PopCamera();
		            CameraDirector.PushCamera(mCamera.GetComponent<CameraComponent>());
		            var easeInComponent = mCamera.GetComponent<CameraEaseInComponent>();
		            easeInComponent.Start();
		            easeInComponent.OnEaseInComplete += () =>
		            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.GuildHall);
		        }
		        else
		        {
		            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.GuildHall);
		        }
		    }
		}

		/// <summary>
		/// Marks the guild camera as the main camera again, if one was found.
		/// </summary>
		private void ResetCamera()
		{
		    if (mCamera != null)
		    {
		        mCamera.GetComponent<CameraComponent>().Main = true;
		    }
		}

		/// <summary>
		/// Each resume sets the top bar title, using the guild name or the generic guild title when
		/// the player has no guild. It then re-enters the room, switches the menu audio state and
		/// refreshes the menu data. The base call comes last, after this setup.
		/// </summary>
		protected override void OnStateResumed()
		{
			GuildData guildData = TorNetServerManager.Instance.MyGuildData;
			bool m_bHasGuild = (guildData != null);
			var freemiumBar = FreemiumBarController.Instance;
			freemiumBar?.TransitionTo(
				m_bHasGuild ? guildData.GuildName : GUILDS.GUILDS_TITLE,
				FreemiumBarVisualState.Standard);

		    TransitionToRoom();

			GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_guilds");
            
            Controller.AnimatePush();
			Controller.SetData();
			
		    base.OnStateResumed();
		}

		protected override void OnStateSuspended()
		{
		    base.OnStateSuspended();
		    // Hides the menu with an animation while another state covers this one; resume shows
		    // it again.
		    Controller.AnimatePop();
		}

		protected override void OnStateStopped()
		{
		    // Minifigs go first: Destroy cancels any pending model load and removes the models
		    // placed under the room's nodes before the room itself is destroyed.
		    foreach (var minifigObj in SpawnedMinifigs)
		        minifigObj?.Destroy();
		    SpawnedMinifigs.Clear();
		    DestroyCurrentRoom();

		    Controller.Pop();
		    Controller.OnCreateSelected   -= OnCreateSelected;
		    Controller.OnManageSelected   -= OnManageSelected;
		    Controller.OnSearchSelected   -= OnSearchSelected;
		    Controller.OnShopSelected     -= OnShopSelected;
		    Controller.OnExchangeSelected -= OnExchangeSharedMinifigSelected;
		    
		    base.OnStateStopped();
		}

		private void OnCreateSelected()
		{
		    GameSoundManager.Instance.PlaySound("play_menu_confirm");
		    // Each menu handler plays a sound and then switches to the matching state; the manage
		    // handler passes the chosen guild on.
		    GameStateManager.Instance.GoToState(new GSGuildCreate());
		}

		private void OnManageSelected(GuildData guild)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");

			GameStateManager.Instance.GoToState(new GSGuildManage(guild));
		}

		private void OnSearchSelected()
		{
		    GameSoundManager.Instance.PlaySound("play_menu_confirm");
		    
		    GameStateManager.Instance.GoToState(new GSGuildSearch());
		}

		private void OnShopSelected()
		{
		    GameSoundManager.Instance.PlaySound("play_menu_shop_enter");
		    // GoToState returns the new store state, which may be null, so the guild category is
		    // opened only when it is not.
		    var store = GameStateManager.Instance.GoToState(new GSStore());
		    store?.GotoCategory(StoreType.Guild);
		}

		private void OnExchangeSharedMinifigSelected()
		{
		    GameSoundManager.Instance.PlaySound("play_menu_confirm");
		    GameStateManager.Instance.GoToState(new GSGuildMinifigSharing());
		}
		
		//Encapsulating Shared Minifig Functionality
		class GuildMinifigObject
		{
			/// <summary>
			/// Handle of the pending model load. It is cancelled on a new setup or on Destroy, and
			/// set to null once a load completes with a usable model.
			/// </summary>
			AsyncGameObjectLoader mMinifigLoader;
			GameObject MinifigModel { get; set; }
			GameObject MinifigModelDetails { get; set; }
			GameObject MinifigNode { get; set; }
		    string     StoreId;
			
			/// <summary>
			/// Set to true whenever a non-looping clip is started.
			/// </summary>
			bool mIsAnimActive = false;
			
			/// <summary>
			/// The model load starts at construction, so creating the object is enough to make the
			/// minifig appear at its node.
			/// </summary>
			public GuildMinifigObject(string storeId, GameObject node)
			{
				StoreId    = storeId;
				MinifigNode = node;
				SetupMinifig3DModel();
			}

			public void Destroy()
			{
				mMinifigLoader?.Cancel();
				if (MinifigModel != null)
				{
				    MinifigModel.Destroy();
				    MinifigModel = null;
				}

				if (MinifigModelDetails != null)
				{
				    MinifigModelDetails.Destroy();
				    MinifigModelDetails = null;
				}
			}

			/// <summary>
			/// A store id unknown to the game database yields no model. Otherwise the template
			/// loads asynchronously under the node with a loading spinner there, and
			/// OnModelLoadComplete runs when it finishes.
			/// </summary>
			void SetupMinifig3DModel()
			{
				MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(StoreId);
				if (minifigItem == null)
					return;

				mMinifigLoader?.Cancel();
				mMinifigLoader = DLCManager.Instance.LoadGameObject(MinifigNode, minifigItem.Template, CreateOptions.TemplateOnly, Spinner.MakeSpinnerForAsyncMinifigLoad(MinifigNode), OnModelLoadComplete);
			}

			/// <summary>
			/// A missing profile counts as locked; otherwise the minifig is locked when its store
			/// id is absent from the unlocked minifigs.
			/// </summary>
			bool IsMinifigLocked(string storeId)
			{
				var profile = PlayerProfile.Instance;

				if (profile == null)
					return true;

				return !profile.UnlockedMinifigs.ContainsKey(storeId);
			}

		    /// <summary>
		    /// A null or disposed result is logged and ignored, leaving the loader field in place.
		    /// On success it sets idle on the base model, then starts the details load without
		    /// awaiting it, so this callback returns at once.
		    /// </summary>
		    void OnModelLoadComplete(GameObject model)
		    {
		        if (model == null || model.IsDisposed())
		        {
		            LogUtils.Warning($"Bad data being set in. Model -> {model} || Disposed -> {model?.IsDisposed()}.");
		            return;
		        }

		        mMinifigLoader = null;
		        MinifigModel = model;
		        SetMinifigAnimation("details_idle", true);
			    MoreAsync.FireAndForgetTask(LoadMinifigModelDetails()); // Don't await
		    }

			/// <summary>
			/// Builds the details object from the path on the model's MinifigDetailsComponent. It
			/// returns false when there is no path or when creation fails or is cancelled. After
			/// binding the details node id to the model's animation binder, it plays idle again so
			/// the details animator picks it up as well.
			/// </summary>
			async Task<bool> LoadModelDetailsAsync(GameObject model)
			{
				string templatePath = model?.GetComponent<MinifigDetailsComponent>()?.DetailsFilePath;
				if (string.IsNullOrEmpty(templatePath)) return false;

				try
				{
				    MinifigModelDetails = await TemplateUtils.CreateObjectAsync(MinifigNode, templatePath);
				}
				catch (System.OperationCanceledException)
				{
					MinifigModelDetails = null;
				}

				// If we failed to create it OR when our cancel was called
				if (MinifigModelDetails == null)
					return false;

				// HACK: Desperate last attempt to call animation mapper binding.
				model?.GetComponent<RuntimeAnimationBinderComponent>()?.AddAnimation(MinifigModelDetails.NodeId);

				SetMinifigAnimation("details_idle", true);

				return true;
			}

			/// <summary>
			/// Applies the clip to the details animator when one is present, and to the model's
			/// binder only if the binder knows the clip (index 0 or more). Non-looping clips also
			/// subscribe OnMinifigAnimDone on that animator.
			/// </summary>
			void SetMinifigAnimation(string anim, bool isLoop)
			{
				if (MinifigModelDetails != null)
				{
					EmbeddedAnimatorComponent animatorComponent = MinifigModelDetails.GetComponent<EmbeddedAnimatorComponent>();
					if (animatorComponent != null)
					{
						animatorComponent.CurrentClipName = anim;
						animatorComponent.Loop            = isLoop;
						animatorComponent.TimeScale       = 1.0f;

						if (!isLoop)
						{
							animatorComponent.EventHandlers += OnMinifigAnimDone;
							mIsAnimActive = true;
						}
					}
				}
				if (MinifigModel != null)
				{
					RuntimeAnimationBinderComponent animatorComponent = MinifigModel.GetComponent<RuntimeAnimationBinderComponent>();
					if (animatorComponent != null)
					{
						if (animatorComponent.GetClipIndex(anim) >= 0)
						{
							animatorComponent.CurrentClipName = anim;
							animatorComponent.Loop            = isLoop;
							animatorComponent.TimeScale       = 1.0f;

							if (!isLoop)
							{
								animatorComponent.EventHandlers += OnMinifigAnimDone;
								mIsAnimActive = true;
							}
						}
					}
				}
			}

			void OnMinifigAnimDone(object sender, AnimatorEventArgs e)
			{
			}

			/// <summary>
			/// Enables the model only after its details have loaded; a failure triggers the assert
			/// and leaves Enabled unchanged.
			/// </summary>
			private async Task LoadMinifigModelDetails()
			{
			    bool res = await LoadModelDetailsAsync(MinifigModel);
			    LogUtils.Assert(res, "Unable to load model details.");
			    if (res) MinifigModel.Enabled = true;
			}
		}
	}
}
