/*
 * Shows the player profile screen, with up to five unlocked minifigs posed in a shared room.
 * Starting gets or creates the room. Each resume pushes the room camera if needed, pushes the
 * profile UI, sets the freemium bar and refills the minifig slots. Suspending pops the UI, and
 * stopping destroys the room and cancels loads still pending. Minifigs load asynchronously, and
 * unfinished loaders are tracked by template until their callback removes them.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using Game.Components.UI;

namespace Game.Components.Profile
{
    public class GSPlayerProfile : GameState
    {
        /// <summary>
        /// The child under each position that holds a loaded minifig. GenerateMinifigs looks it up
        /// by this name to keep it or replace it.
        /// </summary>
        private const string kPlaceholderName = "placeholder";

        /// <summary>
        /// Keyed by template, so a second pending load with the same template overwrites the first
        /// entry.
        /// </summary>
        private readonly Dictionary<string, AsyncGameObjectLoader> mAsyncLoaders = new Dictionary<string, AsyncGameObjectLoader>();

        private GameObject MinifigContainer { get; set; }
        /// <summary>
        /// Recomputed on every access. It yields an empty list when the container or positions
        /// child is missing, in which case GenerateMinifigs does nothing.
        /// </summary>
        private List<GameObject> MinifigPositions => MinifigContainer?.GetChildByName("PlayerProfilePositions")?.Children.ToList() ?? new List<GameObject>();
        /// <summary>
        /// Unlike MinifigPositions, this needs both the container and the camera child to exist.
        /// </summary>
        private CameraComponent MinifigCamera => MinifigContainer.GetChildByName("PlayerProfileCamera").GetComponent<CameraComponent>();

        private PlayerProfileController PlayerProfileUI { get; set; }

        public GSPlayerProfile(PlayerProfileController.ProfileVisibility visibility)
        {
            PlayerProfileUI = new PlayerProfileController(visibility);
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_PROFILE;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            // The container must be set here because OnStateResumed reads MinifigCamera.
            MinifigContainer = MultiPurposeRoomController.Instance.GetOrAddRoom(PlayerProfile.Instance.PlayerProfileRoomTemplate, MultiPurposeRoomController.Instance.MinifigRoomTemplate);
        }

        protected override void OnStateResumed()
        {
            // Pushes the camera only when it is not already active, so repeated resumes do not
            // stack it.
            if (CameraDirector.ActiveCamera != MinifigCamera)
            {
                CameraDirector.PushCamera(MinifigCamera);
                var pos = MinifigContainer.GetChildByName("PlayerProfileCamera").LocalPosition;
                pos.X = 0;
                MinifigContainer.GetChildByName("PlayerProfileCamera").LocalPosition = pos;
            }


            PlayerProfileUI.Push();

            SetupFreemiumBar();

            // Takes the first five keys in the order GetAllUnlockedMinifigs returns them. Ids
            // beyond the number of positions are not shown.
            var minifigs = MinifigManagerComponent.Instance.GetAllUnlockedMinifigs().Take(5).Select(kvp => kvp.Key).ToList();
            GenerateMinifigs(minifigs);

            PlayerProfileUI.MinifigIds = minifigs;
            PlayerProfileUI.ArenaRank = 0;
            base.OnStateResumed();
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            PlayerProfileUI.Pop();
        }

        protected override void OnStateStopped()
        {
            MultiPurposeRoomController.Instance.DestroyRoom(MinifigContainer);
                     
            // Cancels loads still pending before the map is emptied.
            mAsyncLoaders.ForEach(p => p.Value.Cancel());
            mAsyncLoaders.Clear();

            base.OnStateStopped();
        }

        private void SetupFreemiumBar()
        {
            var freemiumBar = FreemiumBarController.Instance;
            freemiumBar.TransitionTo("Player Profile", FreemiumBarVisualState.Standard);
        }

        private void GenerateMinifigs(List<string> minifigs)
        {
            // For example, with six positions and three ids, slots 0 to 2 keep a placeholder whose
            // NodeId already matches. They replace one that differs and create one that is
            // missing, while slots 3 to 5 lose their placeholder.
            for (var i = 0; i < MinifigPositions.Count; ++i)
            {
                var parent = MinifigPositions[i];
                var spot = parent.GetChildByName(kPlaceholderName, false);
                if (i < minifigs.Count)
                {
                    if (spot != null && spot.NodeId != minifigs[i])
                    {
                        spot.Destroy();
                        spot = parent.AddGameObject(null, kPlaceholderName);
                        AddMinifig(spot, minifigs[i]);
                    }
                    else if (spot == null)
                    {
                        spot = parent.AddGameObject(null, kPlaceholderName);
                        AddMinifig(spot, minifigs[i]);
                    }
                }
                else
                {
                    spot?.Destroy();
                }
            }
        }        

        private void AddMinifig(GameObject parent, string id)
        {
            // The NodeId records the minifig id, so the next GenerateMinifigs can tell whether
            // this slot already holds it.
            parent.NodeId = id;

            string template = GameDatabase.Instance.TryGetMinifigItem(id)?.Template;

            var loader = DLCManager.Instance.LoadGameObject(parent, template, default(CreateOptions), Spinner.MakeSpinnerForAsyncMinifigLoad(parent) , callback: (mf) =>
            {
                // A null result skips the animation setup, but the loader entry is still removed.
                if (mf != null)
                {
                    var animator = mf.GetComponent<RuntimeAnimationBinderComponent>();
                    animator.CurrentClipName = "dialog";
                    animator.Loop = true;
                }

                mAsyncLoaders.Remove(template);
            });
            
            // Only a loader still running is stored, so the map holds just the loads
            // OnStateStopped may need to cancel.
            if (!loader.IsFinished) mAsyncLoaders[template] = loader;
        }
    }
}
