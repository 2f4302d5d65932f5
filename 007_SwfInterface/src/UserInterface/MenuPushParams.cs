namespace UserInterface
{ 
	/// <summary>
	/// Parameters passed with a menu push; MenuView reads KeepViewsBelowVisible when it is pushed.
	/// </summary>
	public class MenuPushParams
	{
		/// <summary>
		/// If true, views pushed onto the stack below this one will appear (visually active, but not ready for input)
		/// </summary>
		public bool KeepViewsBelowVisible { get; private set; }

		/// <summary>
		/// A shared instance with no public setters, so it cannot be changed.
		/// </summary>
		public static MenuPushParams Default { get; } = new MenuPushParams(false);

		public MenuPushParams(bool keepViewsBelowVisible)
		{
			KeepViewsBelowVisible = keepViewsBelowVisible;
		}
	}

	public class PopupPushParams : MenuPushParams
	{
		/// <summary>
		/// If true, the popup will animate in/out when pushed/popped.
		/// </summary>
		public bool AnimatePopUp { get; set; } = true;

		/// <summary>
		/// If true, a dark overlay will cover the background when the popup is active.
		/// </summary>
		public bool RequiresOverlay { get; set; } = true;

		/// <summary>
		/// If true, the background content will be blurred when the popup is active.
		/// </summary>
		public bool BlurScreen { get; set; } = false;

		/// <summary>
		/// If true, the blur behind the popup will freeze its animation (like a picture of the blurred screen) while the popups are active.
		/// If false, the background will continue to animate while the popups are active.
		/// When BlurScreen is false, this does nothing.
		/// </summary>
		public bool StaticBlur { get; set; } = false;

		/// <summary>
		/// Hides the base Default. This instance has settable properties and is shared, so changing
		/// it affects every later caller that uses Default.
		/// </summary>
		public static new PopupPushParams Default { get; } = new PopupPushParams(false);

		public PopupPushParams(bool keepViewsBelowVisible = false) : base(keepViewsBelowVisible)
		{ }
	}
}
