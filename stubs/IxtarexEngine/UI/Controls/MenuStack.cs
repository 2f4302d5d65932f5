// Stand-in for the engine's Ixtarex.Engine.UI.Controls.MenuStack: creates a menu of a registered type,
// shows it in the container registered for that type, stacks it and reports each change of the stack.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	public enum MenuStackChange
	{
		Pushed,
		Popped,
		Changed
	}

	public class MenuStackEventArgs : EventArgs
	{
		public MenuStackChange Change { get; private set; }

		/// <summary>The menu pushed or popped, or the new top menu (null when the stack is empty).</summary>
		public Menu Menu { get; private set; }

		public MenuStackEventArgs(MenuStackChange change, Menu menu)
		{
			Change = change;
			Menu = menu;
		}
	}

	public class MenuStack
	{
		private readonly Dictionary<Type, DisplayObjectContainer> mContainers = new Dictionary<Type, DisplayObjectContainer>();
		private readonly List<Menu> mMenus = new List<Menu>();

		public event EventHandler<MenuStackEventArgs> StackChanged;

		private Menu Top => mMenus.Count > 0 ? mMenus[mMenus.Count - 1] : null;

		public void RegisterMenuType(Type menuType, DisplayObjectContainer container)
		{
			mContainers[menuType] = container;
		}

		public Menu Push(Type menuType, object param = null)
		{
			Menu menu = (Menu)Activator.CreateInstance(menuType);
			DisplayObjectContainer container;
			if (mContainers.TryGetValue(menuType, out container) && container != null)
				container.AddChild(menu);
			mMenus.Add(menu);
			menu.OnPush(param);
			StackChanged?.Invoke(this, new MenuStackEventArgs(MenuStackChange.Pushed, menu));
			return menu;
		}

		public void Pop()
		{
			if (mMenus.Count == 0)
				return;
			Menu menu = Remove();
			StackChanged?.Invoke(this, new MenuStackEventArgs(MenuStackChange.Popped, menu));
		}

		/// <summary>Pops every menu above the topmost one of menuType, then reports the new top once.</summary>
		public void PopAllAbove(Type menuType)
		{
			int index = mMenus.FindLastIndex(m => m.GetType() == menuType);
			if (index < 0)
				return;
			while (mMenus.Count > index + 1)
				Remove();
			StackChanged?.Invoke(this, new MenuStackEventArgs(MenuStackChange.Changed, Top));
		}

		private Menu Remove()
		{
			Menu menu = mMenus[mMenus.Count - 1];
			mMenus.RemoveAt(mMenus.Count - 1);
			menu.OnPop();
			menu.Parent?.RemoveChild(menu);
			return menu;
		}
	}
}
