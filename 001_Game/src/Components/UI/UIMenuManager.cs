/*
 * Keeps a menu stack in two parallel layers. UIMenuManager holds a stack of controllers, while
 * UIMenuStack<T> drives the engine MenuStack and keeps the typed menu objects whose SWF lifetimes
 * it manages. A push goes from controller to view type, then registers that type with the default
 * attachment layer, then pushes it onto MenuStack. After that the manager reads the new top menu,
 * attaches it to its layer and hands it to the controller. A single pop touches the controller
 * stack only after the typed stack reports success, and a view type already in the typed stack
 * cannot be pushed again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using UserInterface;

namespace Game.Components.UI
{
    public class UIMenuManager
    {
        public static UIMenuManager Instance => UIRootNode.Instance?.MenuManager;

        /// <summary>
        /// Stack enumeration runs from the top, so FirstOrDefault yields the most recently pushed
        /// controller, or null when the stack is empty.
        /// </summary>
        public IUIController TopMenu => mStackedMenus.FirstOrDefault();

        public int Count => mStackedMenus.Count;

        UIMenuStack<MenuView> mMenuStack;
        LayerManager mLayerManager;

        Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer DefaultAttachmentLayer => ((UserInterface.IDefaultAttachmentLayer)mLayerManager).DefaultAttachmentLayer;

        Stack<IUIController> mStackedMenus = new Stack<IUIController>();

        List<Type> mRegisteredTypes = new List<Type>();

        public UIMenuManager(UserInterface.LayerManager layerManager, UIGameSwfManager gameSwfManager)
        {
            mLayerManager = layerManager;
            mMenuStack = new UIMenuStack<MenuView>(gameSwfManager);
        }
        
        public bool Push(IUIController controller, MenuPushParams pushParams = null)
        {
            var type = controller.GetViewType();
            EnsureTypeRegistered(type);
            
            // A null pushParams falls back to MenuPushParams.Default. A false result, such as when
            // a menu of this exact view type is already stacked, leaves the controller stack and
            // the layers untouched.
            var result = mMenuStack.Push(type, pushParams ?? MenuPushParams.Default);
            if (result)
            {
                // The menu the push just placed on top is attached and recorded before
                // OnViewCreated, so the controller is already counted and its view is already in
                // the hierarchy when it is notified.
                var view = mMenuStack.TopMenu;

                mLayerManager.AddToLayer(view.Layer, view, -1);
                mStackedMenus.Push(controller);

                controller.OnViewCreated(view);
            }

            return result;
        }

        public bool Pop()
        {
            bool result = false;
            if (mStackedMenus.Count > 0)
            {
                // The controller is popped only when the typed stack reports that a menu was
                // popped, which keeps the two stacks in step.
                result = mMenuStack.Pop();
                if (result)
                {
                    mStackedMenus.Pop();
                }
            }

            return result;
        }

        public bool PopIfTopmost(IUIController controller)
        {
            if (controller != null && mStackedMenus.FirstOrDefault() == controller)
            {
                return Pop();
            }

            return false;
        }

        public bool PopAllAbove(IUIController controller)
        {
            if(Contains(controller))
            {
                // Controllers above the target are discarded from the top down. For example, with
                // A, B and C pushed in that order and A as the target, C and then B are popped;
                // the view-side stack is then trimmed down to A's view type.
                while(mStackedMenus.Peek() != controller)
                {
                    mStackedMenus.Pop();
                }

                return mMenuStack.PopAllAbove(controller.GetViewType());
            }

            return false;
        }

        public void PopAll()
        {
            while(Count > 0)
            {
                Pop();
            }
        }

        public bool Contains(IUIController controller) => mStackedMenus.Contains(controller);

        /// <summary>
        /// Searches from the top and returns the most recently pushed controller that is a T, or
        /// null if there is none.
        /// </summary>
        public T FindByType<T>() where T : class, IUIController => mStackedMenus.Where(m => m is T).FirstOrDefault() as T;

        /// <summary>
        /// Registration happens once per view type per manager; later pushes of the same type skip
        /// it.
        /// </summary>
        private void EnsureTypeRegistered(Type regType)
        {
            if (!mRegisteredTypes.Contains(regType))
            {
                mMenuStack.RegisterMenuType(regType, DefaultAttachmentLayer);
                mRegisteredTypes.Add(regType);
            }
        }
    }

    public partial class UIMenuStack<T> where T : Ixtarex.Engine.UI.Controls.Menu
    {
        /// <summary>
        /// Counts the typed menus recorded in mStackedMenus, not the entries of the engine
        /// MenuStack.
        /// </summary>
        public int Count => mStackedMenus.Count;

        UIGameSwfManager mGameSwfManager;

        MenuStack mMenuStack = new MenuStack();
        Stack<T> mStackedMenus = new Stack<T>();

        public UIMenuStack(UIGameSwfManager gameSwfMAnager)
        {
            mGameSwfManager = gameSwfMAnager;
            mMenuStack.StackChanged += OnMenuStackChanged;
        }

        public void RegisterMenuType(Type menuType, Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer container)
        {
            mMenuStack.RegisterMenuType(menuType, container);
        }

        public bool Push(Type menuType, MenuPushParams menuPushParams)
        {
            if (!Contains(menuType))
            {
                // SWF resources for the type are loaded before the engine push. True is returned
                // once the push has been issued.
                mGameSwfManager.LoadResourcesForType(menuType);
                mMenuStack.Push(menuType, menuPushParams);

                return true;
            }

            return false;
        }

        public bool Pop()
        {
            // Whether there is anything to pop is judged by the typed stack, not by the engine
            // MenuStack.
            if (mStackedMenus.Count > 0)
            {
                mMenuStack.Pop();
                return true;
            }

            return false;
        }

        public bool PopIfTopmost(Type menuType)
        {
            // Compares exact runtime types, so a subclass of menuType does not count as a match;
            // an empty stack yields null, which never matches.
            Type topMenuType = mStackedMenus.FirstOrDefault()?.GetType();
            if (menuType != null && menuType == topMenuType)
            {
                mMenuStack.Pop();
                return true;
            }

            return false;
        }

        public bool PopAllAbove(Type menuType)
        {
            if(Contains(menuType))
            {
                mMenuStack.PopAllAbove(menuType);
                return true;
            }

            return false;
        }

        public bool Contains(Type menuType)
        {
            // Matches the exact runtime type, like PopIfTopmost.
            return mStackedMenus.Where(menu => menu.GetType() == menuType).FirstOrDefault() != null;
        }

        private void OnMenuPushed(T menu)
        {
            // Takes over the SWF lifetime of the new menu before recording it; this pairs with the
            // releases in OnMenuPopped and OnStackChanged.
            mGameSwfManager.ManageSwfObject(menu);
            mStackedMenus.Push(menu);
        }

        private void OnMenuPopped()
        {
            // Peeks before popping so the same menu object can still be released after it has left
            // the stack.
            var menu = mStackedMenus.Peek();

            mStackedMenus.Pop();
            mGameSwfManager.ReleaseSwfObject(menu);
        }

        /// <summary>
        /// Brings the typed stack in line with a new top. A null top releases every menu; otherwise
        /// menus are removed until topMenu is on top. For example, with the stack C, B, A and C
        /// topmost, a topMenu of A removes C and then B. The releases run only after all removals,
        /// from the collected list.
        /// </summary>
        private void OnStackChanged(T topMenu)
        {
            List<T> removedMenus = new List<T>();

            if (topMenu == null)
            {
                removedMenus.AddRange(mStackedMenus);

                mStackedMenus.Clear();
            }
            else
            {
                if (mStackedMenus.Count > 0)
                {
                    while(mStackedMenus.Peek() != topMenu)
                    {
                        removedMenus.Add(mStackedMenus.Peek());
                        mStackedMenus.Pop();
                    }
                }
            }

            removedMenus.ForEach(m => mGameSwfManager.ReleaseSwfObject(m));
        }
    }
}
