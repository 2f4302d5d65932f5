/*
 * Turns off shadow maps at runtime through a single instance that Run creates. The instance
 * subscribes to world initialization and then listens for new children of the world root. When a
 * child named "Level Components" is added, it disables that child's ShadowMapComponent.
 * DeviceOptionsManager calls Run when the profile has shadow maps off.
 */
using Common;
using Ixtarex.Engine;
using OizysManager = global::OizysManager;

namespace Game
{
    /// <summary>
    /// シャドウマップをオフにする
    /// </summary>

    public class ShadowMapDisabler
    {
        static ShadowMapDisabler mInstance = null;

        /// <summary>
        /// Only the first call creates the instance and subscribes; later calls do nothing.
        /// </summary>
        public static void Run()
        {
            if (mInstance == null)
                mInstance = new ShadowMapDisabler();
        }

        ShadowMapDisabler()
        {
            GlobalInitComponent.GetInstance().WorldInitialized += OnWorldInitialized;
        }

        private void OnWorldInitialized(object sender, WorldInitializedEventArgs e)
        {
            // Runs for every world initialization, adding a listener to each new world's root
            // list.
            var list = e.World.Root.Children as ObservableGameObjectList;
            list.ItemAdded += RootChildAdded;
        }

        private void RootChildAdded(IndexedGameObjectListItemArgs e)
        {
            // The match is on the exact child name, so other root children are ignored.
            if (e.Item.Name == "Level Components")
            {
                var shadowMapComp = e.Item.GetComponent<ShadowMapComponent>();
                shadowMapComp.Enabled = false;
            }
        }
    }
}
