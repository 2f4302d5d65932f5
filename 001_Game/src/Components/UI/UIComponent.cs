/*
 * Gives game components a hook that runs once the SWF UI root exists, plus a generic holder that
 * creates a controller and ties its init and destroy calls to the world's executing thread.
 * UIComponent calls OnUIInitialized at creation if the root already exists. Otherwise it waits for
 * the SWF component's RootCreated event and unsubscribes after the first call. UIRootNode is the
 * root layer manager: it creates the HUD, menu and popup managers, cleans up the SWF manager
 * before each update, and frees all SWFs when the root is destroyed.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.World;
using System;
using UserInterface;

namespace Game.Components.UI
{
    [Component("UI", true)]
    public class UIComponent : GameComponent
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            if (UIRootNode.Instance != null)
            {
                OnUIInitialized();
            }
            else
            {
                World.GetGlobalComponent<Ixtarex.Engine.SWFComponent>().RootCreated += OnRootCreated;
            }
        }

        private void OnRootCreated(object sender, EventArgs e)
        {
            World.GetGlobalComponent<Ixtarex.Engine.SWFComponent>().RootCreated -= OnRootCreated;
            OnUIInitialized();
        }

        protected virtual void OnUIInitialized() { }
    }

    public class UIControllerHolderComponent<T> : UIComponent where T : IUIController, new()
    {
        /// <summary>
        /// Created along with the component. OnInit and OnDestroy reach it only if it implements
        /// IManageableLifetime.
        /// </summary>
        public T Controller { get; } = new T();

        protected override void OnUIInitialized()
        {
            MainThreadCheck(() =>
            {
                (Controller as IManageableLifetime)?.OnInit();
            });
        }

        protected override void OnDestroy()
        {
            // Off the executing thread, the destroy call is posted to the world context instead of
            // running now.
            if (!World.Context.IsOnExecutingThread)
            {
                World.Context.Post(x =>
                {
                    (Controller as IManageableLifetime)?.OnDestroy();
                }, null);
            }
            else
                (Controller as IManageableLifetime)?.OnDestroy();
        }

        private void MainThreadCheck(Action action)
        {
            if (!World.Context.IsOnExecutingThread)
            {
                // While the scene is loading, init waits for LoadedScene, and the local handler
                // removes itself so it runs once. Otherwise an error is logged and init is posted
                // to the context.
                if (World.PlayMode == PlayMode.Loading)
                {
                    World.LoadedScene += OnSceneLoaded;
                }
                else
                {
                    Common.LogUtils.Error("This shouldn't happen. If the scene has finished loading and it's not happening on the main thread, something went wrong.");
                    World.Context.Post(x =>
                    {
                        action?.Invoke();
                    }, null);
                }
            }
            else
            {
                action?.Invoke();
            }

            void OnSceneLoaded(object sender, LoadingEventArgs e)
            {
                World.LoadedScene -= OnSceneLoaded;
                action?.Invoke();
            }
        }
    }

    public class UIRootNode : LayerManager
    {
        /// <summary>
        /// Null when there is no world, no LegoSWFComponent, or its root is not a UIRootNode.
        /// </summary>
        public static UIRootNode Instance => RootComponent?.Root as UIRootNode;
        private static LegoSWFComponent RootComponent => GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

        public UIHudManager HudManager { get; private set; }
        public UIMenuManager MenuManager { get; private set; }
        public UIPopupManager PopupManager { get; private set; }

        public UIRootNode()
            : base()
        {
            HudManager = new UIHudManager(this, GameSwfManager);
            MenuManager = new UIMenuManager(this, GameSwfManager);
            PopupManager = new UIPopupManager(this, GameSwfManager);

            // The constructor needs RootComponent to exist. Both subscriptions are removed again
            // in OnRootDestroyed.
            RootComponent.RootDestroyed += OnRootDestroyed;
            RootComponent.OnPreUpdate += OnPreUpdate;
        }

        private void OnPreUpdate(object sender, EventArgs e)
        {
            GameSwfManager.CleanUp();
        }

        private void OnRootDestroyed(object sender, EventArgs e)
        {
            RootComponent.RootDestroyed -= OnRootDestroyed;
            RootComponent.OnPreUpdate -= OnPreUpdate;

            HudManager = null;
            MenuManager = null;
            PopupManager = null;

            GameSwfManager.FreeAllSwfs();
        }
    }
}
