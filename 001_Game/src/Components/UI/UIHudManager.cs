/*
 * Keeps a flat list of HUD controllers, each paired with a view created from its view type. Each
 * view is attached to its layer through the layer manager and is released through the SWF manager
 * when removed. Add creates the view, records the pair and attaches it, and only then calls the
 * controller's OnViewCreated. Remove detaches the view and releases it. Pairs are matched by
 * controller reference, so each controller is held at most once.
 */
using System.Collections.Generic;
using UserInterface;

namespace Game.Components.UI
{
    public class UIHudManager
    {
        /// <summary>
        /// Null whenever UIRootNode.Instance is null, so a caller that runs before the root exists
        /// gets no manager.
        /// </summary>
        public static UIHudManager Instance => UIRootNode.Instance?.HudManager;

        public int Count => mControllerViews.Count;

        UserInterface.LayerManager mLayerManager;
        UIGameSwfManager mGameSwfManager;

        List<ControllerView> mControllerViews = new List<ControllerView>();

        public UIHudManager(UserInterface.LayerManager layerManager, UIGameSwfManager gameSwfManager)
        {
            mLayerManager = layerManager;
            mGameSwfManager = gameSwfManager;
        }

        public bool Add(IUIController controller)
        {
            if (controller != null && !Contains(controller))
            {
                IUIView view = mGameSwfManager.CreateManagedSwfObject(controller.GetViewType()) as IUIView;

                // If the created object is not an IUIView, the call returns false and nothing is
                // recorded or attached.
                if (view != null)
                {
                    mControllerViews.Add(new ControllerView(controller, view));
                    // The view is attached before OnViewCreated runs, so the controller receives a
                    // view that is already in the layer hierarchy.
                    AddToHierarchy(view);
                    controller.OnViewCreated(view);
                    return true;
                }
            }

            return false;
        }

        public bool Remove(IUIController controller)
        {
            var controllerView = mControllerViews.Find(cv => cv.Controller == controller);
            if (controllerView != null)
            {
                mControllerViews.Remove(controllerView);
                RemoveFromHierarchy(controllerView.View);
                return true;
            }

            return false;
        }

        public bool Contains(IUIController controller)
        {
            return mControllerViews.Find(cv => cv.Controller == controller) != null;
        }

        public List<HudController> GetVisibleControllers()
        {
            List<HudController> controllers = new List<HudController>();

            foreach (ControllerView view in mControllerViews)
            {
                // Every recorded controller must be a HudController, because any other
                // IUIController makes this cast throw InvalidCastException.
                HudController hud = (HudController)view.Controller;
                if (hud.Visible)
                {
                    controllers.Add(hud);
                }
            }

            return controllers;
        }

        private void AddToHierarchy(IUIView view)
        {
            // The view goes to the layer named by its own Layer property, with -1 passed as the
            // insert position.
            mLayerManager.AddToLayer(view.Layer, view as Ixtarex.Engine.UI.Flash.Display.DisplayObject, -1);
        }

        private void RemoveFromHierarchy(IUIView view)
        {
            Ixtarex.Engine.UI.Flash.Display.DisplayObject swf = view as Ixtarex.Engine.UI.Flash.Display.DisplayObject;
            // A view that is not a DisplayObject is skipped entirely here, so it is neither
            // detached nor released, although its pair has already been dropped from the list.
            if (swf != null)
            {
                mLayerManager.RemoveFromLayer(view.Layer, swf);
                mGameSwfManager.ReleaseSwfObject(swf);
            }
        }

        /// <summary>
        /// Fixed pairing of a controller with the view created for it; lookups compare Controller
        /// by reference.
        /// </summary>
        private class ControllerView
        {
            public IUIController Controller { get; private set; }
            public IUIView View { get; private set; }

            public ControllerView(IUIController controller, IUIView view)
            {
                Controller = controller;
                View = view;
            }
        }
    }
}
