/*
 * Declares the classes of Flash/FreemiumBar.swf. SwfFreemiumBarHudView, a HudView, holds only a
 * currency placement clip, a home button and a settings button. The other classes, such as
 * BackModule, PlayerElement, StandardCurrencyBar and ShadowFull, nest their own fields but are not
 * fields of the view. Nine-slice classes back titles, progress bars, shadows and dividers.
 * Notification derives from SwfNotificationClip and is shared by HomeButton, NewsButton and
 * SocialButton, and no class adds a method.
 */
using Common;
using UserInterface;

namespace SwfInterface.FreemiumBar
{
    [SwfAsset("Flash/FreemiumBar.swf")]
    public class SwfFreemiumBarHudView : HudView
    {
		public CurrencyPlacementLocation CurrencyPlacement;
		public HomeButton HomeBtn;
		/// <summary>
		/// SettingsButton resolves to the class declared in this namespace, not to the class of the
		/// same name in APCombatHudView.
		/// </summary>
		public SettingsButton SettingsBtn;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class BackModuleElements : SwfMovieClip
	{
		public TopBarTitleTextField TitleTF;
		public TopBarSubTitleTextField SubTitleTF;
		public BackButton BackBtn;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class BackButton : SwfButtonSimple { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class BackModule : SwfMovieClip
	{
		/// <summary>
		/// BackModule places its backer nine-slice beside Elements, which holds the title, the
		/// subtitle and the back button.
		/// </summary>
		public BackBackgroundNineSlice TitleBacker;
		public BackModuleElements Elements;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class BackOverlay : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class ConfirmCostIcon : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class CurrencyBarTouchLayer : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class CurrencyPlaceholder : SwfMovieClip { }

    public class CurrencyPlacementLocation : SwfMovieClip { }

    public class HomeButton : SwfButtonSimple {
        /// <summary>
        /// Notification here is this namespace's own type, holding a NotificationTextField.
        /// HomeSignHud declares a separate class with the same name.
        /// </summary>
        public Notification Notification;
    }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlusButton : SwfButtonSimple { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class LobbyBG : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class LobbyCurrencyPlacementLocation : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class NewsButton : SwfButtonSimple
	{
		/// <summary>
		/// NewsButton and SocialButton have the same two fields: a Notification and a
		/// SideBarButtonTextField.
		/// </summary>
		public Notification Notification;
		public SideBarButtonTextField TF;
	}

    public class Notification : SwfNotificationClip
    {
        public NotificationTextField TF;
    }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class NotificationPip : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerElement : SwfMovieClip
	{
		/// <summary>
		/// PlayerElement gathers the level bar, the name and level text, the news and social
		/// buttons and a nine-slice background.
		/// </summary>
		public PlayerLLevelProgressBar LevelBar;
		public PlayerNameTextField NameTF;
		public PlayerLevelTextField LevelTF;
		public NewsButton NewsBtn;
		public SocialButton SocialBtn;
		public UserBackgroundNineSlice BG;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerLLevelProgressBar : SwfDelayedProgressBar
	{
		/// <summary>
		/// PlayerLLevelProgressBar derives from SwfDelayedProgressBar and adds two nine-slice
		/// fields, fill and bg. Unlike the other fields, these names are lowercase.
		/// </summary>
		public PlayerProgressFillNineSlice fill;
		public PlayerProgressBGNineSlice bg;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerProgressBGNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerProgressFillNineSlice : SwfNineSlice { }

    public class SettingsButton : SwfButtonSimple { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class ShadowFull : SwfMovieClip
	{
		/// <summary>
		/// ShadowFull wraps a single ShadowNineSlice.
		/// </summary>
		public ShadowNineSlice Shadow;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class BackBackgroundNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class CurrencyBarNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class ShadowNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class SideBarBackerNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class TopBarDividerNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class UserBackgroundNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class SocialButton : SwfButtonSimple
	{
		public Notification Notification;
		public SideBarButtonTextField TF;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class StandardBG : SwfMovieClip { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class StandardCurrencyBar : SwfMovieClip
	{
		/// <summary>
		/// StandardCurrencyBar stacks a plus button, a touch layer, a placeholder and a text field.
		/// TF uses this namespace's HardCurrencyTextField, not the one in CurrencyBar.
		/// </summary>
		public PlusButton PlusIcon;
		public CurrencyBarTouchLayer TouchLayer;
		public CurrencyPlaceholder Placeholder;
		public HardCurrencyTextField TF;
	}

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class HardCurrencyTextField : SwfTextfield { }

    public class NotificationTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerLevelTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class PlayerNameTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class SideBarButtonTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class TopBarSubTitleTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class TopBarTitleTextField : SwfTextfield { }

	[SwfAsset("Flash/FreemiumBar.swf")]
	public class TopBarBGNineSlice : SwfNineSlice { }
}
