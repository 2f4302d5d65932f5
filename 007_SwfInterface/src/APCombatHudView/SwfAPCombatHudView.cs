/*
 * Declares the class tree for the combat HUD in Flash/APCombatHud.swf. The root is
 * SwfAPCombatHudView, a HudView whose fields hold overlay animations, bars, containers and a
 * screen bounds clip. Button classes derive from SwfButtonSimple and group the clips and text
 * fields for each button state. AutoButtonCheckBox derives from SwfCheckBox and pairs an on button
 * with an off button. Ability images reach their swappable clip one level down, through a
 * Swappable field. Only the classes marked with SwfAsset name the file, and every class adds
 * fields but no methods.
 */
using Common;
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	[SwfAsset("Flash/APCombatHud.swf")]
	public class SwfAPCombatHudView : HudView
	{
		public SetDividerAnimationMovieClip AnimSetDivider;
		public EnemyOverlayAnimationMovieClip AnimOverlayEnemy;
        public PlayerOverlayAnimationMovieClip AnimOverlayPlayer;
        public OptionsBarMovieClip OptionsBar;
		public SettingsButtonContainer SettingsContainer;
		public PvpTimerContainer PvpTimer;
		public TopBarMovieClip TopBar;
		public AbilitiesBarMovieClip AbilitiesBar;
        public BoundsScreenMovieClip ScreenBounds;
    }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityButton : SwfButtonSimple
	{
        /// <summary>
        /// AbilityButton and UltimateAbilityButton use the same field names and the same cooldown
        /// and blocker types. Only the image and backer fields switch to Ultimate types, so the two
        /// classes share no field type for those members.
        /// </summary>
        public AbilityCooldownTextField CooldownTF;
        public AbilityBlockerMovieClip Blocker;
        public AbilityCooldownMovieClip Cooldown;
		public AbilityImageChargingMovieClip ImageCharging;
		public AbilityImageReadyMovieClip ImageReady;
		/// <summary>
		/// The four backer fields cover the pressed, disabled-pressed, disabled and normal states,
		/// each with its own SwfMovieClip subclass.
		/// </summary>
		public AbilityButtonBackersPress BtnBackerPress;
		public AbilityButtonBackersDisabledPress BtnBackerDisabledPress;
		public AbilityButtonBackersDisabled BtnBackerDisabled;
		public AbilityButtonBackers BtnBacker;
	}

    public class AutoOffButton : SwfButtonSimple
    {
        public ButtonAutoOffTextField AutoTF;
    }

    public class AutoOnButton : SwfButtonSimple
    {
		public ButtonAutoOnTextField AutoTF;
    }

    public class ChatButton : SwfButtonSimple { }

    [SwfAsset("Flash/APCombatHud.swf")]
	public class PassiveButton : SwfButtonSimple
	{
		public PassiveImageMovieClip Image;
	}

	public class SetAbilityButton : SwfButtonSimple
	{
		public SetIconPlaceholder SetIcon;
	}

    /// <summary>
    /// SettingsButton here is a distinct type from the class of the same name in the FreemiumBar
    /// namespace.
    /// </summary>
    public class SettingsButton : SwfButtonSimple { }

    public class SpeedButton : SwfButtonSimple
    {
        public SpeedIconsMovieClip Icon;
    }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class UltimateAbilityButton : SwfButtonSimple
	{
        public AbilityCooldownTextField CooldownTF;
        public AbilityBlockerMovieClip Blocker;
        public AbilityCooldownMovieClip Cooldown;
        public UltimateImageChargingMovieClip ImageCharging;
		public UltimateImageReadyMovieClip ImageReady;
		public UltimateButtonBackersPress BtnBackerPress;
		public UltimateButtonBackersDisabledPress BtnBackerDisabledPress;
		public UltimateButtonBackersDisabled BtnBackerDisabled;
		public UltimateButtonBackers BtnBacker;
	}

	public class AbilitiesBarMovieClip : SwfMovieClip
	{
        /// <summary>
        /// Abilities and Passives are plain containers with no fields, and Bounds is a bare clip as
        /// well.
        /// </summary>
        public AbilitiesContainerMovieClip Abilities;
        public PassivesContainerMovieClip Passives;
        public BoundsBottomBarMovieClip Bounds;
	}

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityBlockerMovieClip : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityButtonBackers : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityButtonBackersDisabled : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityButtonBackersDisabledPress : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityButtonBackersPress : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityCooldownMovieClip : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityImageChargingSwappableMovieClip : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityImageReadySwappableMovieClip : SwfMovieClip { }

	public class SetDividerAnimationMovieClip : SwfMovieClip { }

	public class EnemyOverlayAnimationMovieClip : SwfMovieClip
	{
		/// <summary>
		/// The enemy and player overlays have the same shape: a SetTalismanMovieClip plus a fade
		/// overlay. Only the overlay type differs, red for the enemy and blue for the player.
		/// </summary>
		public SetTalismanMovieClip SetTile;
		public RedFadeOverlay Overlay;
	}

	public class PlayerOverlayAnimationMovieClip : SwfMovieClip
	{
		public SetTalismanMovieClip SetTile;
		public BlueFadeOverlay Overlay;
	}

	public class SetFXBottomMovieClip : SwfMovieClip { }

	public class SetFXTopMovieClip : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class BattleTextPlateAnimationMovieClip : SwfMovieClip
	{
		public BattleTextPlateMovieClip BattlePlate;
	}

    public class AutoButtonCheckBox : SwfCheckBox
    {
        /// <summary>
        /// On and Off are separate SwfButtonSimple subclasses, each with its own text field type,
        /// held together under one SwfCheckBox.
        /// </summary>
        public AutoOnButton On;
        public AutoOffButton Off;
    }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class BattleTextPlateMovieClip : SwfMovieClip
	{
		public BattlePlateTextField BattleTF;
	}

	public class BoundsBottomBarMovieClip : SwfMovieClip { }

	public class BoundsScreenMovieClip : SwfMovieClip { }

	public class ChatButtonContainer : SwfMovieClip
	{
		public ChatButton ChatBtn;
	}

	public class AbilitiesContainerMovieClip : SwfMovieClip { }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityImageChargingMovieClip : SwfMovieClip
	{
		/// <summary>
		/// Each image clip holds one child of its matching Swappable type and adds nothing else.
		/// </summary>
		public AbilityImageChargingSwappableMovieClip Swappable;
	}

	[SwfAsset("Flash/APCombatHud.swf")]
	public class AbilityImageReadyMovieClip : SwfMovieClip
	{
		public AbilityImageReadySwappableMovieClip Swappable;
	}

	public class EmptySetBacker : SwfMovieClip { }

	public class EnemyCornerMovieClip : SwfMovieClip
	{
		/// <summary>
		/// EnemyCornerMovieClip adds EmptyBacker beside Tile, while PlayerCornerMovieClip has only
		/// Tile.
		/// </summary>
		public SetTileMovieClip Tile;
		public EmptySetBacker EmptyBacker;
	}

	[SwfAsset("Flash/APCombatHud.swf")]
	public class PassiveImageMovieClip : SwfMovieClip { }

	public class PassivesContainerMovieClip : SwfMovieClip { }

    public class PlayerCornerMovieClip : SwfMovieClip
    {
        public SetTileMovieClip Tile;
	}

	public class SetIconMovieClip : SwfMovieClip
	{
		public SetAbilityButton SetBtn;
	}

	public class SetTalismanMovieClip : SwfMovieClip
	{
		public SetIconPlaceholder SetIcon;
	}

    public class SetTileMovieClip : SwfMovieClip
    {
		/// <summary>
		/// SetTileMovieClip stacks FxTop, FullIcon and FxBottom. FullIcon reaches a
		/// SetAbilityButton through SetIconMovieClip.SetBtn.
		/// </summary>
		public SetFXTopMovieClip FxTop;
		public SetIconMovieClip FullIcon;
		public SetFXBottomMovieClip FxBottom;
    }

	[SwfAsset("Flash/APCombatHud.swf")]
	public class UltimateImageChargingMovieClip : SwfMovieClip
	{
		/// <summary>
		/// UltimateImageChargingMovieClip mirrors AbilityImageChargingMovieClip but holds its own
		/// swappable type.
		/// </summary>
		public UltimateImageChargingSwappableMovieClip Swappable;
	}
}
