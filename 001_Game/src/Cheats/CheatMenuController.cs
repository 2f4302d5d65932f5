/*
 * Drives the cheat menu view. It wires the view's close and tab-selected events to two public
 * callbacks, forwards tab and item-building calls to the view, and calls Spawn or Despawn whenever
 * visibility changes. OnSetupView must run before any forwarding method, because each of them
 * dereferences mView. After setup, the view ignores the mouse until the first tick of a one-shot
 * timer, so input arriving during that first interval is dropped.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components.UI;
using UserInterface;

namespace Game.Cheats
{
    [AssociatedView(typeof(CheatMenuView))]
    public class CheatMenuController : HudController, IManageableLifetime
    {
        /// <summary>
        /// Set once in OnSetupView and null before then, so every forwarding method below needs
        /// setup to have run first.
        /// </summary>
        private CheatMenuView mView;

        /// <summary>
        /// Receives the TabID carried by the view's tab event; when left null, the event is
        /// dropped.
        /// </summary>
        public Action<int> OnTabSelected;
        public Action OnCloseClick;

        /// <summary>
        /// Used as a one-shot delay: DelayTriggerable starts it and its first tick stops it. 500 is
        /// the interval passed to this Timer type.
        /// </summary>
        Timer mSpawnTimer = new Timer(500);

        public CheatMenuController() : base()
        {
            // Subscribed in the constructor, so for the controller's whole life a true visibility
            // calls Spawn and a false one calls Despawn.
            OnVisiblilityChanged += OnVisibleChange;
        }

        protected override void OnSetupView(IUIView view)
        {
            // The view must be a CheatMenuView; any other type yields null here, and the next line
            // then throws.
            mView = view as CheatMenuView;
            mView.OnCloseClick += OnCloseClickTriggered;
            mView.OnTabSelected += OnTabSelectedTriggered;

            DelayTriggerable();
        }

        private void DelayTriggerable()
        {
            // The handler is added on each setup and removed again on the first tick.
            mSpawnTimer.Tick += OnDelayedTriggerable;
            // Turns off mouse input for the view and all its children until the timer fires.
            mView.MouseEnabled = mView.MouseChildren = false;
            mSpawnTimer.Start();
        }

        private void OnDelayedTriggerable(object sender, EventArgs e)
        {
            // Unsubscribes before stopping, then turns mouse input back on, so this handler runs
            // only once per setup.
            mSpawnTimer.Tick -= OnDelayedTriggerable;
            mSpawnTimer.Stop();
            mView.MouseEnabled = mView.MouseChildren = true;
        }

        public void OnInit()
        {
            // The menu starts hidden after init.
            Visible = false;
        }

        public void OnDestroy()
        {
        }

        private void OnVisibleChange(bool visible)
        {
            if (visible)
            {
                Spawn();
            }
            else
            {
                Despawn();
            }
        }

        private void OnCloseClickTriggered(object sender, EventArgs e)
        {
            // The callback is an optional public field, so it is null-checked before being
            // invoked.
            if (OnCloseClick != null)
            {
                OnCloseClick();
            }
        }

        private void OnTabSelectedTriggered(object sender, CheatMenuView.TabSelectedEventArgs e)
        {
            if (OnTabSelected != null)
            {
                // Passes on only the tab id, not the event args.
                OnTabSelected(e.TabID);
            }
        }

        public void SetTabs(IEnumerable<CheatMenuTab> tabs)
        {
            mView.SetTabs(tabs);
        }

        public void SelectTab(int id)
        {
            mView.SelectTab(id);
        }

        public void ClearTabItems()
        {
            mView.ClearTabItems();
        }
        
        /// <summary>
        /// Returns the view's display item for this id; the view decides whether to create a new
        /// one or update an existing one.
        /// </summary>
        public CheatMenuDisplay AddOrUpdateDisplay(string id, string value)
        {
            return mView.AddOrUpdateDisplay(id, value);
        }

        public CheatMenuButton AddButton(string name, Action<CheatMenuClickEvent> callback)
        {
            return mView.AddButton(name, callback);
        }

        /// <summary>
        /// The index and both lists are handed to the view as they are.
        /// </summary>
        public CheatMenuList AddList<T>(string name, Action<CheatMenuClickEvent> callback, Common.Index index, List<string> options, List<T> data)
        {
            return mView.AddList<T>(name, callback, index, options, data);
        }

        public CheatMenuToggle AddToggle(string name, Action<CheatMenuClickEvent> callback, bool state)
        {
            return mView.AddToggle(name, callback, state);
        }

        /// <summary>
        /// Call this after a batch of Add calls so the view can handle the finished set of items.
        /// </summary>
        public void OnItemsAdded()
        {
            mView.OnItemsAdded();
        }
    }
}
