// Stand-in for the engine's Ixtarex.Engine.UI.Controls.Menu: a screen that a menu stack pushes and pops.
using System;

namespace Ixtarex.Engine.UI.Controls
{
	public class MenuEventArgs : EventArgs
	{
		public object Param { get; private set; }

		public MenuEventArgs(object param = null)
		{
			Param = param;
		}
	}

	public class Menu : ContainerControl
	{
		public event EventHandler<MenuEventArgs> Push;
		public event EventHandler<MenuEventArgs> Pop;

		/// <summary>Whether the menus under this one stay shown while it is on top.</summary>
		public bool IsKeepingBelowVisible { get; set; }

		public void OnPush(object param = null)
		{
			Push?.Invoke(this, new MenuEventArgs(param));
		}

		public void OnPop(object param = null)
		{
			Pop?.Invoke(this, new MenuEventArgs(param));
		}
	}
}
