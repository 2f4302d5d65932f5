/*
 * Drives the action-phase combat HUD. OnSetupView binds the view once, sets its layout, options
 * buttons and set tiles, and leaves everything hidden; the combat flow then calls the public show
 * and hide methods. During setup, mPlayerHasSet and mEnemyHasSet record whether each side has a
 * set. Those flags decide whether the intro plays a set-tile overlay first or goes straight to the
 * battle-start sequence, which chains a delay timer into the battle banner. The active minifig's
 * abilities become GenericAbilityButton wrappers kept in mAbilityButtons: changing fighters tweens
 * the old wrappers out and disposes them, then tweens the new ones in. Taps and holds go to
 * ActionPhaseManager or to ability and set info popups, and OnDestroy unhooks the option listeners
 * and disposes the view.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.APCombatHudView;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Game.Localization;
using Game.Utils;

namespace Game.Components.UI
{
    /// <summary>
    /// Binds this controller to SwfAPCombatHudView, which is the type OnSetupView casts the
    /// incoming view to.
    /// </summary>
    [AssociatedView(typeof(SwfAPCombatHudView))]
    public class APCombatHudController : HudController, IManageableLifetime
    {
        /// <summary>
        /// All tweens carrying this tag are killed just before the ability intro tweens start, so
        /// leftover tagged tweens cannot run alongside them.
        /// </summary>
        private const int kAbilityAnimationTag = 390349438;
        /// <summary>
        /// 1300 equals the latest end point of the ShowSettingsUI tweens, which is base delay 500,
        /// plus 600, plus a duration of 200.
        /// </summary>
        private const int kIntroAnimDelay = 1300;

        /// <summary>
        /// Null before OnSetupView and after OnDestroy. Many members dereference it without a
        /// check, so they only work between those two calls.
        /// </summary>
        private SwfAPCombatHudView mView;
        /// <summary>
        /// A new timer is created for each battle-start sequence. KillDelayTimer and OnDestroyed
        /// stop it so that the banner step does not follow.
        /// </summary>
        private Timer mDelayTimer;

        /// <summary>
        /// SetAssignedSets fills both flags from whether a set id is non-empty. They decide which
        /// set tiles show, whether the overlay intro runs, and whether the enemy empty backer
        /// appears.
        /// </summary>
        private bool mPlayerHasSet;
        private bool mEnemyHasSet;

        /// <summary>
        /// Raised when the settings button is tapped, after its sound plays.
        /// </summary>
        public event Action OnRequestSettings;
        /// <summary>
        /// Raised as soon as the battle banner clip is started, not when it finishes playing.
        /// </summary>
        public event Action OnBattleIntroAnimComplete;
        /// <summary>
        /// Raised from the tween completion of the last active ability button in
        /// AnimateInAbilities.
        /// </summary>
        public event Action OnAnimateInAbilitiesComplete;

        public SettingsButton SettingsBtn
        {
            get
            {
                return mView.SettingsContainer.SettingsBtn;
            }
        }

        public AutoButtonCheckBox AutoBtnToggle
        {
            get
            {
                return mView.OptionsBar.AutoContainer;
            }
        }

        public SpeedButton SpeedBtn
        {
            get
            {
                return mView.OptionsBar.SpeedContainer.SpeedBtn;
            }
        }

        /// <summary>
        /// True only while the view exists and sits on a stage. It is false before setup, after
        /// OnDestroy, and once the view leaves the stage.
        /// </summary>
        public bool IsInitialized 
        {
            get 
            { 
                return mView?.Stage != null;
            }
        }

        /// <summary>
        /// Corner clips that host the set tiles. SetAssignedSets, SetupSetTiles and ShowSetTile
        /// reach each tile through them.
        /// </summary>
        public PlayerCornerMovieClip PlayerSetTile
        {
            get
            {
                return mView.TopBar.PlayerSetTile;
            }
        }

        public EnemyCornerMovieClip EnemySetTile
        {
            get
            {
                return mView.TopBar.EnemySetTile;
            }
        }

        /// <summary>
        /// Timeline labels shared by the overlay, divider and banner clips. Frame scripts
        /// registered on the *_end labels trigger the next intro step.
        /// </summary>
        private class FrameLabels
        {
            public const string kBattle = "battle";
            public const string kBattleEnd = "battle_end";
            public const string kAnimIn = "anim_in";
            public const string kAnimInEnd = "anim_in_end";
            public const string kAnimOut = "anim_out";
            public const string kAnimOutEnd = "anim_out_end";
        }

        /// <summary>
        /// Copies an ActiveEffect's Type and Value. Duration keeps its initializer value of 1
        /// because the constructor does not assign it.
        /// </summary>
        private class BuffData
        {
            public AbilityEffectModifier Type { get; private set; }
            public double Amount { get; private set; } = 1;
            public int Duration { get; private set; } = 1;

            public BuffData(ActiveEffect effect)
            {
                Type = effect.Type;
                Amount = effect.Value;
            }
        }

        /// <summary>
        /// Wraps either an AbilityButton or an UltimateAbilityButton behind one API. Only the field
        /// matching the ability's IsUltimate is created, and each accessor below reads from that
        /// field.
        /// </summary>
        private class GenericAbilityButton
        {
            /// <summary>
            /// SetData subscribes this handler to ButtonTap only when the ability is ready, so a
            /// disabled button gets no tap handler.
            /// </summary>
            public EventHandler OnAbilityButtonTapped;
            private AbilityButton mAbilityBtn;
            private UltimateAbilityButton mUltimateBtn;

            public bool IsUltimate { get; private set; }

            /// <summary>
            /// The base view of whichever concrete button exists. This is the object that gets
            /// named, added to the bar, tweened and disposed.
            /// </summary>
            public SwfButtonSimple Button
            {
                get
                {
                    return IsUltimate ? mUltimateBtn as SwfButtonSimple : mAbilityBtn as SwfButtonSimple;
                }
            }

            /// <summary>
            /// This accessor and the ones after it forward to the same-named part of the active
            /// concrete button, so SetData can style either kind the same way.
            /// </summary>
            private SwfMovieClip BtnBacker
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.BtnBacker : mAbilityBtn.BtnBacker;
                }
            }

            private SwfMovieClip BtnBackerDisabled
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.BtnBackerDisabled : mAbilityBtn.BtnBackerDisabled;
                }
            }

            private SwfMovieClip BtnBackerPress
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.BtnBackerPress : mAbilityBtn.BtnBackerPress;
                }
            }

            private AbilityCooldownMovieClip Cooldown
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.Cooldown : mAbilityBtn.Cooldown;
                }
            }

            private AbilityBlockerMovieClip Blocker
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.Blocker : mAbilityBtn.Blocker;
                }
            }

            private AbilityCooldownTextField CooldownTF
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.CooldownTF : mAbilityBtn.CooldownTF;
                }
            }

            /// <summary>
            /// Returns the Swappable child, which is the clip whose image SwapImage replaces.
            /// </summary>
            private SwfMovieClip ImageCharging
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.ImageCharging.Swappable : mAbilityBtn.ImageCharging.Swappable;
                }
            }

            private SwfMovieClip ImageReady
            {
                get
                {
                    return IsUltimate ? mUltimateBtn.ImageReady.Swappable : mAbilityBtn.ImageReady.Swappable;
                }
            }

            /// <summary>
            /// Position among the active buttons. Index 0 skips the ability-block lookup in
            /// SetData.
            /// </summary>
            private int mIndex { get; set; }

            /// <summary>
            /// IsUltimate must be set before Button is read, because Button picks its field from
            /// it. The button is named AbilityBtn followed by its index, for example AbilityBtn2
            /// for index 2.
            /// </summary>
            public GenericAbilityButton(AbilityComponent ability, int index, EventHandler onTap)
            {
                mIndex = index;
                IsUltimate = ability.IsUltimate;
                OnAbilityButtonTapped = onTap;

                if (IsUltimate)
                {
                    mUltimateBtn = new UltimateAbilityButton();
                }
                else
                {
                    mAbilityBtn = new AbilityButton();
                }
                Button.Name = string.Format("AbilityBtn{0}", index);

                SetData(ability);
            }

            public void Dispose()
            {
                Button?.Dispose();
            }

            private void SetData(AbilityComponent ability)
            {
                Button.DisabledFunction = null;
                // Data carries the ability so the tap and hold handlers can recover it from the
                // sender.
                Button.Data = ability;

                SetAbilityEffectOnButton(ability.UISettings.Type);

                ImageCharging.SwapImage(GetAbilityIconPath(ability.UISettings));
                ImageReady.SwapImage(GetAbilityIconPath(ability.UISettings, true));

                int effectDuration = 0;
                // Only buttons after the first read the AbilityBlock duration, so a block status
                // never disables the button at index 0.
                if (mIndex != 0)
                {
                    effectDuration = ability.Minifig.EffectsManager.GetStatusEffectDuration(StatusEffectType.AbilityBlock);
                }

                // Ready means the ability is available, its requirement is met, and no block is
                // active. Example: cooldown 2 with block 3 is not ready, the blocker shows, and
                // the counter reads 3.
                bool abilityIsReady = ability.IsAvailable && ability.CheckRequirement() && effectDuration <= 0;

                Blocker.Visible = effectDuration > 0;
                
                // Disabled and the cooldown overlay both follow readiness first. The not-ready
                // branch below then keeps the overlay only when there is a cooldown or block to
                // show.
                Button.Disabled = Cooldown.Visible = !abilityIsReady;

                if (!abilityIsReady)
                {
                    // Adds a glow filter behind the counter text. The color is passed as packed
                    // RGB with alpha 255.
                    CooldownTF.UpdateFilter(new GlowFilter(ColorUtils.Color32FromRGB(((41) << 16) | ((44) << 8) | (68), (255)), 8, 8, 4));
                    // Example: an ability that is not available, with cooldown 0 and no block,
                    // ends up disabled with both the overlay and the counter hidden.
                    var cooldowning = ability.CurrentCooldown != 0;
                    CooldownTF.Visible = cooldowning || effectDuration > 0;
                    Cooldown.Visible = cooldowning || effectDuration > 0;

                    // The counter shows the larger of cooldown and block. Cooldown 1 with block 2
                    // shows "2", and when both are 0 the text is left untouched.
                    int shownCooldown = Math.Max(ability.CurrentCooldown, effectDuration);
                    if (shownCooldown > 0)
                    {
                        CooldownTF.Text = shownCooldown.ToString();
                    }
                }
                else
                {
                    // A ready button clears its counter text. DisableButton later relies on that
                    // empty text to keep the overlay hidden.
                    CooldownTF.Text = string.Empty;
                    Button.ButtonTap += OnAbilityButtonTapped;
                }
            }

            private void SetAbilityEffectOnButton(AbilityType abilityType)
            {
                // Jumps both backer clips to the frame named after the ability type in lower case;
                // for example, Special selects "special".
                BtnBacker.GotoAndStop(abilityType.ToString().ToLower());
                BtnBackerPress.GotoAndStop(abilityType.ToString().ToLower());
            }

            /// <summary>
            /// Used to lock every button at once. The overlay stays visible only where a counter
            /// value is already showing.
            /// </summary>
            public void DisableButton()
            {
                Button.Disabled = true;
                Cooldown.Visible = CooldownTF.Text != string.Empty;
            }
        }

        /// <summary>
        /// Nothing to prepare here; all setup happens in OnSetupView once the view is bound.
        /// </summary>
        public void OnInit()
        {

        }

        /// <summary>
        /// Listeners are removed before disposal because RemoveButtonListeners reaches the buttons
        /// through mView and does nothing once it is null.
        /// </summary>
        public void OnDestroy()
        {
            RemoveButtonListeners();
            mView?.Dispose();
            mView = null;
        }

        /// <summary>
        /// mView must be cast and stored before any helper dereferences it. The set flags are
        /// cleared before HideAll, whose set-hiding branches read them, and SetAssignedSets
        /// recomputes them afterwards.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfAPCombatHudView;
            mView.Name = "SwfAPCombatHudView";
            // The anchor bounds span the full screen-bounds clip, so the left and top anchoring
            // pins the view to the screen origin.
            mView.AnchorBounds = new Rectangle(0f, 0f, mView.ScreenBounds.Width, mView.ScreenBounds.Height);
            LayoutUtils.LegoAnchor(mView, HorizontalAnchor.LEFT);
            LayoutUtils.LegoAnchor(mView, VerticalAnchor.TOP);
            mView.MouseEnabled = false;

            AdjustToScreenSize();

            // The animation overlays take no mouse input, so they do not intercept touches on the
            // controls beneath them.
            mView.AnimOverlayPlayer.MouseEnabled = mView.AnimOverlayPlayer.MouseChildren = false;
            mView.AnimOverlayEnemy.MouseEnabled = mView.AnimOverlayEnemy.MouseChildren = false;

            mView.TopBar.StageTitleTF.IsUpperCase = true;

            mView.TopBar.MouseEnabled = false;
            mView.TopBar.Bounds.MouseEnabled = false;

            // When the view leaves the stage, OnDestroyed disposes the ability wrappers and stops
            // the delay timer.
            mView.RemovedFromStage += OnDestroyed;

            mPlayerHasSet = false;
            mEnemyHasSet = false;
            HideAll(false);
            SetOptionsButtons();
            SetAssignedSets();
        }

        /// <summary>
        /// ScreenBounds serves only as the bounds source and is hidden. Each overlay's first child
        /// is sized to the full viewport height and 60% of its width, so a 1000-wide viewport gives
        /// 600-wide overlays.
        /// </summary>
        private void AdjustToScreenSize()
        {
            mView.ScreenBounds.Visible = false;

            Rectangle localViewport = mView.LayerMgr.LocalViewport;

            // Center the top bar horizontally
            mView.TopBar.Anchor(HorizontalAnchor.CENTER, 0);

            // Anchor the settings to the right
            LayoutUtils.LegoAnchor(mView.SettingsContainer, HorizontalAnchor.RIGHT, 0);

            // Anchor the bars to the bottom
            LayoutUtils.LegoAnchor(mView.AbilitiesBar, VerticalAnchor.BOTTOM, -118f);
            LayoutUtils.LegoAnchor(mView.OptionsBar, VerticalAnchor.BOTTOM, 0);

            // Size the overlays to the viewport
            DisplayObject playerOverlay = mView.AnimOverlayPlayer.Overlay.GetChildAt(0);
            DisplayObject enemyOverlay = mView.AnimOverlayEnemy.Overlay.GetChildAt(0);

            enemyOverlay.Height = playerOverlay.Height = localViewport.Height;
            enemyOverlay.Width = playerOverlay.Width = localViewport.Width * 0.6f;

            // Moves the enemy overlay so its right edge lines up with the viewport's right edge.
            mView.AnimOverlayEnemy.X = localViewport.Width - mView.AnimOverlayEnemy.Width;
        }

        /// <summary>
        /// If text is already showing, it fades to alpha 0 over 200, clears the text and calls
        /// itself again. On that second pass the text is empty, so it writes the new count and
        /// fades back to 1. It returns quietly when the text field or wave manager is missing.
        /// </summary>
        public void SetEnemiesRemaining()
        {
            SwfTextfield tf = mView?.TopBar?.StageTitleTF;
            ActionPhaseWaveManager wave = ActionPhaseManager.Instance?.WaveManager;

            if (wave != null && tf != null)
            {
                // if text is already showing, lets fade it out to be replaced
                if (!string.IsNullOrEmpty(tf.Text))
                {
                    TweenLite.To(tf, 200, new TweenLiteArgs { Alpha = 0, Ease = Easing.Quadratic.EaseInOut, OnComplete = (x, y) => { tf.SetText(string.Empty); SetEnemiesRemaining(); } });
                }
                else
                {
                    // Writes the localized title and the remaining-enemy count, separated by three
                    // spaces.
                    tf.SetText("{0}   {1}", Localization.ENTRY.TITLE_ENEMIES_LEFT, wave.RemainingEnemies);
                    TweenLite.To(tf, 200, new TweenLiteArgs { Alpha = 1, Ease = Easing.Quadratic.EaseInOut });
                }
            }
        }

        /// <summary>
        /// A null fig, a missing abilities component or an empty ability list hides the abilities
        /// with animation. An error is logged only when the fig itself exists.
        /// </summary>
        public void SetActivePlayerFig(MinifigAPControllerFrontEnd activeMinifig)
        {
            if (activeMinifig == null || activeMinifig.AbilitiesComponent == null || activeMinifig.AbilitiesComponent.Abilities.Count == 0)
            {
                if (activeMinifig != null)
                {
                    LogUtils.Error("Minifig " + activeMinifig.StoreId + " does not have any abilities");
                }
                HideActivePlayerFig(true);
                return;
            }

            SetAbilities(activeMinifig.AbilitiesComponent.Abilities);
            // The bar becomes visible immediately, while the individual buttons fade in through
            // their own tweens.
            mView.AbilitiesBar.Visible = true;
        }

        /// <summary>
        /// Returns early when the view is gone or disposed, since this can be called on every
        /// update.
        /// </summary>
        public void UpdatePvpTimer(TimeChecker timer)
        {
            if (mView == null || mView.IsDisposed)
            {
                return;
            }

            bool isRunning = timer != null && timer.IsRunning();

            // This only ever switches the timer on. Once visible it stays visible after the timer
            // stops, until HideAll hides it.
            if (!mView.PvpTimer.Visible)
                mView.PvpTimer.Visible = isRunning;

            if (isRunning)
            {
                mView.PvpTimer.TF.IsLocalized = false;
                mView.PvpTimer.TF.SetText(timer.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()).ToHumanReadableString());
            }
        }

        /// <summary>
        /// Shows the combat and settings sections together; ShowBattleStartAnimations calls it with
        /// animate true.
        /// </summary>
        public void ShowSections(bool animate)
        {
            ShowAllCombatUI(animate);
            ShowSettingsUI(animate);
        }

        public void ShowAllCombatUI(bool animate)
        {
            mView.AbilitiesBar.Visible = true;
            ShowSetAbilities(animate);
        }

        /// <summary>
        /// When animating, the auto and speed containers start at alpha 0 and 10% scale, then pop
        /// to full size at delays 700 and 800. Settings follows at 1000, tweening from whatever
        /// scale and alpha it already has, and the title elements fade in at 1100.
        /// </summary>
        public void ShowSettingsUI(bool animate)
        {
            mView.OptionsBar.Visible = true;
            mView.SettingsContainer.Visible = true;

            if (animate)
            {
                int delay = 500;

                mView.OptionsBar.AutoContainer.Alpha = 0f;
                mView.OptionsBar.AutoContainer.ScaleX = 0.1f;
                mView.OptionsBar.AutoContainer.ScaleY = 0.1f;
                mView.OptionsBar.SpeedContainer.Alpha = 0f;
                mView.OptionsBar.SpeedContainer.ScaleX = 0.1f;
                mView.OptionsBar.SpeedContainer.ScaleY = 0.1f;

                mView.TopBar.StageTitleTF.Alpha = 0f;
                mView.TopBar.TitleBacker.Alpha = 0f;
                mView.TopBar.EnemySetTile.EmptyBacker.Alpha = 0f;

                TweenLite.To(mView.OptionsBar.AutoContainer, 150, new TweenLiteArgs { Delay = delay + 200, ScaleX = 1, ScaleY = 1, Alpha = 1 });
                TweenLite.To(mView.OptionsBar.SpeedContainer, 150, new TweenLiteArgs { Delay = delay + 300, ScaleX = 1, ScaleY = 1, Alpha = 1 });
                TweenLite.To(mView.SettingsContainer, 150, new TweenLiteArgs { Delay = delay + 500, ScaleX = 1, ScaleY = 1, Alpha = 1 });
                TweenLite.To(mView.TopBar.StageTitleTF, 200, new TweenLiteArgs { Delay = delay + 600, Alpha = 1 });
                TweenLite.To(mView.TopBar.TitleBacker, 200, new TweenLiteArgs { Delay = delay + 600, Alpha = 1 });
                TweenLite.To(mView.TopBar.EnemySetTile.EmptyBacker, 200, new TweenLiteArgs { Delay = delay + 600, Alpha = 1 });
            }
        }

        /// <summary>
        /// Shows the top bar and presents only the tiles for sides that have a set.
        /// </summary>
        public void ShowSetAbilities(bool animate = false)
        {
            mView.TopBar.Visible = true;

            if (mPlayerHasSet) 
            {
                ShowSetTile(true, animate);
            }

            if (mEnemyHasSet)
            {
                ShowSetTile(false, animate);
            }
        }

        /// <summary>
        /// Animated mode replays the fx and icon clips from frame 0 with looping off, so they play
        /// once. Static mode jumps each clip to frame TotalFrames - 1 to show its finished state.
        /// </summary>
        private void ShowSetTile(bool isPlayer, bool animate)
        {
            SetTileMovieClip tile = (isPlayer) ? PlayerSetTile.Tile : EnemySetTile.Tile;
            bool showTile = (isPlayer) ? mPlayerHasSet : mEnemyHasSet;

            tile.Parent.Visible = true;
            tile.Visible = showTile;

            // The enemy empty backer shows only when the player has a set and the enemy has none.
            if (!isPlayer)
            {
                EnemySetTile.EmptyBacker.Visible = mPlayerHasSet && !mEnemyHasSet;
            }

            if (animate)
            {
                tile.FxBottom.GotoAndPlay(0);
                tile.FxTop.GotoAndPlay(0);
                tile.FullIcon.GotoAndPlay(0);

                tile.FullIcon.LoopTimeline = tile.FxBottom.LoopTimeline = tile.FxTop.LoopTimeline = false;
            }
            else
            {
                tile.FxBottom.GotoAndStop(tile.FxBottom.TotalFrames - 1);
                tile.FxTop.GotoAndStop(tile.FxTop.TotalFrames - 1);
                tile.FullIcon.GotoAndStop(tile.FullIcon.TotalFrames - 1);
            }

            // FxTop takes no mouse input, so taps go to the set button underneath it.
            tile.FxTop.MouseChildren = tile.FxTop.MouseEnabled = false;
        }

        /// <summary>
        /// Applies the starting speed and syncs the speed icon. It then plays the set overlays if
        /// either side has a set, otherwise it starts the battle-start sequence directly.
        /// </summary>
        public void ShowIntroAnimations()
        {
            ActionPhaseManager manager = ActionPhaseManager.Instance;
            manager.ApplyInitialBattleSpeed();

            SpeedBtn.Icon.GotoAndStop(GetBattleSpeedIndex());

            if (mPlayerHasSet || mEnemyHasSet)
            {
                ShowSetTileAnimation();
            }
            else
            {
                ShowBattleStartAnimations();
            }
        }

        /// <summary>
        /// Only one overlay gets the anim_out_end script, so ShowBattleStartAnimations runs once
        /// when the overlay reaches that label. The player overlay gets it if the player has a set,
        /// otherwise the enemy overlay does. With both sides, the enemy overlay and the divider
        /// simply play once.
        /// </summary>
        public void ShowSetTileAnimation()
        {
            if (mPlayerHasSet)
            {
                mView.AnimOverlayPlayer.AddFrameScript(FrameLabels.kAnimOutEnd, OnOverlayFrameAnimEnd);
                mView.AnimOverlayPlayer.GotoAndPlay(FrameLabels.kAnimIn);
            }

            if (mEnemyHasSet)
            {
                if (mPlayerHasSet)
                {
                    mView.AnimOverlayEnemy.LoopTimeline = mView.AnimSetDivider.LoopTimeline = false;
                    mView.AnimSetDivider.GotoAndPlay(FrameLabels.kAnimIn);
                }
                else
                {
                    mView.AnimOverlayEnemy.AddFrameScript(FrameLabels.kAnimOutEnd, OnOverlayFrameAnimEnd);
                }
                mView.AnimOverlayEnemy.GotoAndPlay(FrameLabels.kAnimIn);
            }
        }

        /// <summary>
        /// Starts the section tweens together with a timer. When the timer ticks,
        /// OnBattleUIAnimInComplete stops it and plays the banner.
        /// </summary>
        private void ShowBattleStartAnimations()
        {
            ShowSections(true);

            mDelayTimer = new Timer(kIntroAnimDelay);
            mDelayTimer.Tick += OnBattleUIAnimInComplete;
            mDelayTimer.Start();
        }

        /// <summary>
        /// Adds a new banner clip centred in the viewport and plays it from the battle label;
        /// OnBattleBarAnimEnd removes it at battle_end. OnBattleIntroAnimComplete is raised here
        /// even when mView is null.
        /// </summary>
        private void ShowBattleBannerAnimation()
        {
            if (mView != null)
            {
                BattleTextPlateAnimationMovieClip tbAnim = new BattleTextPlateAnimationMovieClip();

                mView.AddChild(tbAnim);
                tbAnim.X = mView.LayerMgr.LocalViewport.Width / 2;
                tbAnim.Y = mView.LayerMgr.LocalViewport.Height / 2;

                tbAnim.BattlePlate.BattleTF.Text = Localization.ENTRY.BATTLE_TITLE;

                tbAnim.AddFrameScript(FrameLabels.kBattleEnd, OnBattleBarAnimEnd);
                tbAnim.LoopTimeline = false;
                tbAnim.GotoAndPlay(FrameLabels.kBattle);
            }

            OnBattleIntroAnimComplete?.Invoke();
        }

        /// <summary>
        /// Finds the side's set id and takes the first ability of that set, at the rank held by
        /// ActionPhaseManager's matching set ability. Ranks are 1-based, so rank 2 reads Ranks[1].
        /// No popup opens when the set is missing or has no abilities or ranks.
        /// </summary>
        private void ShowSetAbilityInfo(SwfMovieClip icon, bool isPlayer)
        {
            ActionPhaseDataManager data = ActionPhaseDataManager.Instance;
            string setId = (!isPlayer) ? data?.CurrentBattle.EnemySetId : data?.CurrentSetSelection;

            SetItem set = GameDatabase.Instance?.TryGetSetItem(setId);

            if (set != null && set.Abilities.Count > 0)
            {
                AbilityItem item = set.Abilities[0];

                if (item.Ranks.Count > 0)
                {
                    int rank = 1;

                    if (isPlayer)
                        rank = ActionPhaseManager.Instance.PlayerSetAbility.Rank;
                    else
                        rank = ActionPhaseManager.Instance.EnemySetAbility.Rank;

                    AbilityRank abilityRank = item.Ranks[rank - 1];

                    // The popup is anchored to the absolute bounds of the tapped icon.
                    APUIControllerComponent.Instance?.ShowSetAbilityPopup(item.NameLoc, abilityRank.DescriptionLoc, icon.AbsoluteBounds);
                }
            }
        }

        /// <summary>
        /// The animated path tweens the buttons out and disposes them. The non-animated path only
        /// hides the bar and leaves the buttons in place. Either way, the player set tile is
        /// hidden.
        /// </summary>
        public void HideActivePlayerFig(bool animate)
        {
            if (animate)
            {
                AnimateOutAbilities();
            }
            else
            {
                mView.AbilitiesBar.Visible = false;
            }

            HidePlayerSetAbility();
        }

        /// <summary>
        /// Hides the top bar and hides the tiles only for sides that have a set.
        /// </summary>
        public void HideSetAbilities()
        {
            mView.TopBar.Visible = false;

            if (mPlayerHasSet)
            {
                HidePlayerSetAbility();
            }

            if (mEnemyHasSet)
            {
                HideEnemySetAbility();
            }
        }

        public void HidePlayerSetAbility()
        {
            PlayerSetTile.Tile.Visible = false;
        }

        public void HideEnemySetAbility()
        {
            EnemySetTile.Tile.Visible = false;
            EnemySetTile.EmptyBacker.Visible = false;
        }

        public void HideAllCombatUI(bool animate)
        {
            HideSetAbilities();
            HideActivePlayerFig(animate);
        }

        /// <summary>
        /// Hides combat, options, settings and the PvP timer. OnSetupView calls it without
        /// animation so the HUD starts blank.
        /// </summary>
        public void HideAll(bool animate)
        {
            HideAllCombatUI(animate);

            mView.OptionsBar.Visible = false;
            mView.SettingsContainer.Visible = false;
            mView.PvpTimer.Visible = false;
        }

        /// <summary>
        /// Stops a pending intro timer so the banner and OnBattleIntroAnimComplete do not follow.
        /// </summary>
        public void KillDelayTimer()
        {
            mDelayTimer?.Stop();
        }

        public void DisableAbilityButtons()
        {
            for (int i = 0; i < mAbilityButtons.Count; i++)
            {
                var button = mAbilityButtons[i];
                if (button != null)
                {
                    button.DisableButton();
                }
            }
        }

        /// <summary>
        /// Detaches the ability and passive clips from the bar. mAbilityButtons keeps its wrappers
        /// until AnimateOutAbilities or OnDestroyed disposes them.
        /// </summary>
        public void HideAbilityButtons()
        {
            mView.AbilitiesBar.Abilities.RemoveAllChildren();
            mView.AbilitiesBar.Passives.RemoveAllChildren();
        }

        public void SetUltimateAnimationUI(bool show)
        {
            SpeedBtn.Disabled = show;
            // When show is true the alpha is 1 - 1 × 0.5 = 0.5, and when it is false the alpha is
            // 1.
            SpeedBtn.Alpha = 1 - ((show) ? 1 : 0) * 0.5f;
        }

        /// <summary>
        /// The auto toggle is offered when auto play is unlocked or in sandbox mode, and starts
        /// from manager.Automate, or false when there is no manager. Otherwise it is forced off and
        /// hidden.
        /// </summary>
        private void SetOptionsButtons()
        {
            ActionPhaseManager manager = ActionPhaseManager.Instance;

            // Set initial battle speed
            SetEnemiesRemaining();
            SpeedBtn.Icon.GotoAndStop(GetBattleSpeedIndex());

            // AutoBtn
            if (PlayerProfile.Instance.HasUnlockedAutoPlay() || SandboxBootstrapper.InSandboxMode)
            {
                AutoBtnToggle.On.AutoTF.Text = AutoBtnToggle.Off.AutoTF.Text = Localization.ENTRY.BUTTON_AUTO;
                AutoBtnToggle.SetCheckState(manager?.Automate ?? false, false);
                AutoBtnToggle.OnStateChanged += OnAutoButtonToggle;
            }
            else
            {
                AutoBtnToggle.SetCheckState(false, false);
                AutoBtnToggle.Visible = false;
            }

            SpeedBtn.ButtonTap += OnSpeedButtonTapped;
            SettingsBtn.ButtonTap += OnSettingsButtonTapped;
            // The settings button starts non-interactive. OnBattleBarAnimEnd re-enables it after
            // the banner has played.
            SettingsBtn.MouseEnabled = SettingsBtn.MouseChildren = false;
        }

        /// <summary>
        /// A side counts as having a set when its id is non-empty. Each such side gets its tile
        /// icon and tap handler set up.
        /// </summary>
        private void SetAssignedSets()
        {
            string playerSet = ActionPhaseDataManager.Instance?.CurrentSetSelection;
            string enemySet = ActionPhaseDataManager.Instance?.CurrentBattle.EnemySetId;

            mPlayerHasSet = !string.IsNullOrEmpty(playerSet);
            mEnemyHasSet = !string.IsNullOrEmpty(enemySet);

            PlayerSetTile.Tile.Visible = mPlayerHasSet;
            EnemySetTile.Tile.Visible = mEnemyHasSet;
            EnemySetTile.EmptyBacker.Visible = mPlayerHasSet && !mEnemyHasSet;

            if (mPlayerHasSet)
            {
                SetupSetTiles(true, playerSet, OnPlayerSetButtonPressed);
            }

            if (mEnemyHasSet)
            {
                SetupSetTiles(false, enemySet, OnEnemySetButtonPressed);
            }
        }

        /// <summary>
        /// Shows the corner tile's parent according to the bool that SwapImage returns, and loads
        /// the flat talisman image onto the matching overlay.
        /// </summary>
        private void SetupSetTiles(bool isPlayer, string setId, TouchEventHandler tapFunction)
        {
            SetItem set = GameDatabase.Instance?.TryGetSetItem(setId);
            SetTileMovieClip setTile = (isPlayer) ? PlayerSetTile.Tile : EnemySetTile.Tile;
            SetTalismanMovieClip setTalisman = (isPlayer) ? mView.AnimOverlayPlayer.SetTile : mView.AnimOverlayEnemy.SetTile;

            string fullIconPath = set?.GetFullIconImagePath();
            string talismanFlatPath = set?.GetFullTalismanFlatPath();

            setTile.Parent.Visible = setTile.FullIcon.SetBtn.SetIcon.SwapImage(fullIconPath, UIUtils.MovieClipScaleMode.ConstrainAll);
            setTalisman.SetIcon.SwapImage(talismanFlatPath, UIUtils.MovieClipScaleMode.ConstrainAll);

            // Removing the handler before adding it keeps a single subscription if setup runs
            // again.
            setTile.FullIcon.SetBtn.TouchBegin -= tapFunction;
            setTile.FullIcon.SetBtn.TouchBegin += tapFunction;
        }

        #region Ability buttons
        /// <summary>
        /// Holds the wrappers for the active and ultimate buttons on the bar, in left-to-right
        /// order. Passive icons are not tracked here.
        /// </summary>
        private List<GenericAbilityButton> mAbilityButtons = new List<GenericAbilityButton>();

        /// <summary>
        /// With existing buttons, the old set animates out and AnimateInAbilities runs on
        /// completion. With none, the new set animates in directly. An empty list only animates
        /// out.
        /// </summary>
        private void SetAbilities(List<AbilityComponent> abilities)
        {
            if (abilities == null || abilities.Count == 0)
            {
                AnimateOutAbilities();
                return;
            }

            if (mAbilityButtons.Count > 0)
            {
                AnimateOutAbilities(abilities, AnimateInAbilities);
            }
            else
            {
                AnimateInAbilities(abilities);
            }
        }

        /// <summary>
        /// Passives are cleared at once. Each button then tilts and grows over 125, staggered 25
        /// per index (0, 25, 50 and so on). The last index's completion disposes every wrapper,
        /// clears the list and only then calls onComplete, so the new set is built after the old
        /// one is gone.
        /// </summary>
        public void AnimateOutAbilities(List<AbilityComponent> abilities = null, Action<List<AbilityComponent>> onComplete = null)
        {
            mView.AbilitiesBar.Passives.RemoveAllChildren();

            // With no buttons there is nothing to tween, so onComplete runs immediately with the
            // pending abilities.
            if (mAbilityButtons.Count == 0)
            {
                onComplete?.Invoke(abilities);
                return;
            }

            GameSoundManager.Instance.PlaySound("play_combat_ability_flipout");
            for (int i = 0; i < mAbilityButtons.Count; i++)
            {
                // Copies i so each completion lambda checks its own index instead of the loop's
                // final value.
                int index = i;
                SwfButtonSimple b = mAbilityButtons[index].Button;

                TweenLite.To(b, 125, new TweenLiteArgs { Delay = index * 25, RotationZ = -6, ScaleX = 1.1f, ScaleY = 1.1f, Ease = Easing.Cubic.EaseIn, OnComplete = (x, y) => {
                    mView.AbilitiesBar.Abilities.RemoveChild(x.Target);
                    if (index == mAbilityButtons.Count - 1)
                    {
                        mView.AbilitiesBar.Abilities.RemoveAllChildren();
                        mAbilityButtons.ForEach((button) => button.Dispose());
                        mAbilityButtons.Clear();
                        onComplete?.Invoke(abilities);
                    }
                }});
            }
        }

        /// <summary>
        /// Special and Ultimate types become active buttons, Passive types become passive icons,
        /// and other types are skipped. Each kind keeps its own counter for layout.
        /// </summary>
        public void AnimateInAbilities(List<AbilityComponent> abilities)
        {
            int activeCounter = 0;
            int passiveCounter = 0;

            for (int i = 0; i < abilities.Count; i++)
            {
                if (abilities[i].UISettings.Type == AbilityType.Special || 
                    abilities[i].UISettings.Type == AbilityType.Special || 
                    abilities[i].UISettings.Type == AbilityType.Ultimate)
                {
                    SetActiveAbility(activeCounter, abilities[i]);
                    activeCounter++;
                }
                else if (abilities[i].UISettings.Type == AbilityType.Passive)
                {
                    SetPassiveAbility(passiveCounter, abilities[i]);
                    passiveCounter++;
                }
            }

            LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
            
            // Right align active abilities
            mView.AbilitiesBar.Abilities.X = mView.LayerMgr.LocalViewport.Width - mView.AbilitiesBar.Abilities.Width - mView.AbilitiesBar.X - 20 - insets.Right - insets.Left;
            mView.AbilitiesBar.Passives.X = mView.LayerMgr.LocalViewport.Width - mView.AbilitiesBar.Passives.Width - mView.AbilitiesBar.X - 20 - insets.Right - insets.Left;

            // start position for abilities
            float xPos = mView.AbilitiesBar.Abilities.X - 28;
            int delay = 0;

            TweenMax.KillAllByTag(kAbilityAnimationTag);
            GameSoundManager.Instance.PlaySound("play_combat_ability_flipin");
            for (int i = 0; i < mAbilityButtons.Count; i++)
            {
                int index = i;
                SwfButtonSimple b = mAbilityButtons[index].Button;

                // Each button starts at 10% scale, tilted and transparent. It springs back with
                // Back easing over 300, staggered 50 per index.
                b.ScaleX = b.ScaleY = 0.1f;
                b.RotationZ = -6;
                b.Alpha = 0;

                TweenLite.To(b, 300, new TweenLiteArgs { Delay = (delay + (index * 50)), Alpha = 1, RotationZ = 0, ScaleX = 1, ScaleY = 1, Ease = Easing.Back.EaseOut, OnComplete = (t, param) =>
                {
                    // Only the last button's completion raises the event. With no active buttons
                    // no tween runs, so the event is not raised.
                    if (index == mAbilityButtons.Count - 1)
                        OnAnimateInAbilitiesComplete?.Invoke();
                }});
            }
        }

        /// <summary>
        /// The first button sits at X 0 and each later one 6 past the last child's right edge. A
        /// child at X 0 with width 100 places the next at 106.
        /// </summary>
        private void SetActiveAbility(int buttonIndex, AbilityComponent ability)
        {
            var btn = new GenericAbilityButton(ability, buttonIndex, OnAbilityButtonTapped);

            // space all buttons starting left to right
            if (mView.AbilitiesBar.Abilities.NumChildren == 0)
            {
                btn.Button.X = 0;
            }
            else
            {
                var lastDO = mView.AbilitiesBar.Abilities.GetChildAt(mView.AbilitiesBar.Abilities.NumChildren - 1);
                btn.Button.X = lastDO.X + lastDO.Width + 6;
            }

            // Removing the hold handler before adding it prevents a double subscription.
            btn.Button.TouchHold -= OnAbilityButtonHold;
            btn.Button.TouchHold += OnAbilityButtonHold;

            mAbilityButtons.Add(btn);
            mView.AbilitiesBar.Abilities.AddChild(btn.Button);
        }

        private void SetPassiveAbility(int buttonIndex, AbilityComponent ability)
        {
            PassiveButton passive = new PassiveButton();
            mView.AbilitiesBar.Passives.AddChild(passive);
            passive.Data = ability;
            passive.Image.RemoveAllChildren();
            passive.Image.AddChild(new CSBitmap(GetAbilityIconPath(ability.UISettings, true)));
            // X = (width + 15) × index, so icons 64 wide at index 2 sit at 158.
            passive.X = (passive.Width + 15) * buttonIndex;
            passive.TouchBegin += OnPassiveButtonPressed;
        }

        /// <summary>
        /// Passives always use IconName_64.png. Other types use IconName_ready.png or
        /// IconName_charging.png; for example, "fire" not ready gives
        /// Menus/images/abilities/fire_charging.png.
        /// </summary>
        public static string GetAbilityIconPath(AbilityUISettings uiSettings, bool isReady = false)
        {
            if (uiSettings.Type == AbilityType.Passive)
            {
                return "Menus/images/abilities/" + uiSettings.IconName + "_64.png";
            }
            return "Menus/images/abilities/" + uiSettings.IconName + ((isReady) ? "_ready" : "_charging") + ".png";
        }

        private enum AbilityColor
        {
            Yellow,
            Blue,
            Green
        }
        #endregion

        /// <summary>
        /// Returns 0 when there is no manager, otherwise the position of the current BattleSpeed
        /// within SpeedOptions. The speed icon frame is chosen from this value.
        /// </summary>
        private int GetBattleSpeedIndex()
        {
            ActionPhaseManager manager = ActionPhaseManager.Instance;
            return (manager == null) ? 0 : manager.SpeedOptions.IndexOf(manager.BattleSpeed);
        }

        /// <summary>
        /// Handles the view leaving the stage. It disposes the ability wrappers but leaves them in
        /// mAbilityButtons.
        /// </summary>
        private void OnDestroyed(object sender, EventArgs e)
        {
            mAbilityButtons.ForEach((b) => b.Dispose());
            mDelayTimer?.Stop();
        }

        #region Listener Functions

        /// <summary>
        /// Uses the tapped button's ability for ActionPhaseManager's current attacker.
        /// </summary>
        private void OnAbilityButtonTapped(object sender, EventArgs touchEvent)
        {
            SwfButtonSimple btn = (SwfButtonSimple)sender;
            
            if (btn.Data is AbilityComponent ability)
            {
                ActionPhaseManager.Instance?.UseAbility(ActionPhaseManager.Instance.Attacker, ability);
            }

            if (UIPopupManager.Instance.TopPopup is APInfoPopupController) // if we access by tapping or dragging (dragging will trigger both tap and hold)
            {
                UIPopupManager.Instance.Pop(true);
            }
        }

        private void OnAbilityButtonHold(object sender, TouchEventArgs touchEvent)
        {
            if (UIPopupManager.Instance.TopPopup is APInfoPopupController) // if we access by tapping or dragging (dragging will trigger both tap and hold)
            {
                return;
            }

            // Stops if the touch is no longer held when the hold event arrives.
            SwfButtonSimple btn = (SwfButtonSimple)touchEvent.CurrentTarget;

            if (!btn.IsHeld)
                return;
            
            AbilityComponent abilityComponent = btn.Data as AbilityComponent;
            AbilityUISettings uiSettings = abilityComponent.UISettings;

            if (abilityComponent != null)
            {
                // The description is indexed with rank − 1, which turns the 1-based ability rank
                // into a list index.
                APUIControllerComponent.Instance?.ShowMinifigAbilityPopup(uiSettings.Title, uiSettings.GetDescriptionLoc(abilityComponent.AbilityScript.AbilityRank - 1), abilityComponent.MaxCooldown, false, btn.AbsoluteBounds);
            }
        }

        /// <summary>
        /// Opens the same ability popup as a hold on an active button, with the passive flag set to
        /// true.
        /// </summary>
        private void OnPassiveButtonPressed(object sender, TouchEventArgs touchEvent)
        {
            PassiveButton btn = touchEvent.CurrentTarget as PassiveButton;

            AbilityComponent abilityComponent = btn.Data as AbilityComponent;
            AbilityUISettings uiSettings = abilityComponent.UISettings;

            if (abilityComponent != null)
            {
                APUIControllerComponent.Instance?.ShowMinifigAbilityPopup(uiSettings.Title, uiSettings.GetDescriptionLoc(abilityComponent.AbilityScript.AbilityRank - 1), abilityComponent.MaxCooldown, true, btn.AbsoluteBounds);
            }
        }

        /// <summary>
        /// The handler is attached to the set icon button, so CurrentTarget is the clip the popup
        /// anchors to.
        /// </summary>
        private void OnPlayerSetButtonPressed(object sender, TouchEventArgs touchEvent)
        {
            SwfMovieClip icon = (SwfMovieClip)touchEvent.CurrentTarget;
            ShowSetAbilityInfo(icon, true);
        }

        private void OnEnemySetButtonPressed(object sender, TouchEventArgs touchEvent)
        {
            SwfMovieClip icon = (SwfMovieClip)touchEvent.CurrentTarget;
            ShowSetAbilityInfo(icon, false);
        }

        private void OnSettingsButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_combat_settings");
            OnRequestSettings?.Invoke();
        }

        private void OnChatButtonTapped(object sender, EventArgs touchEvent)
        {
        }

        /// <summary>
        /// At or past the last option, the index wraps to 0; otherwise it advances by one. A
        /// negative index returns without changing speed. With three options the cycle is 0, 1, 2,
        /// 0.
        /// </summary>
        private void OnSpeedButtonTapped(object sender, EventArgs touchEvent)
        {
            var btn = sender as SpeedButton;

            GameSoundManager.Instance.PlaySound("play_combat_speed");

            ActionPhaseManager manager = ActionPhaseManager.Instance;

            if (manager.CurrentSpeedIndex >= (manager.SpeedOptions.Count - 1))
            {
                manager.CurrentSpeedIndex = 0;
            }
            else if (manager.CurrentSpeedIndex >= 0)
            {
                manager.CurrentSpeedIndex++;
            }
            else return;
            manager.BattleSpeed = manager.SpeedOptions[manager.CurrentSpeedIndex];
            SpeedBtn.Icon.GotoAndStop(GetBattleSpeedIndex());

            // Index 0 plays the down-to-1 sound, index 1 the up-to-2 sound, and any higher index
            // the up-to-4 sound.
            GameSoundManager.Instance.PlaySound((manager.CurrentSpeedIndex == 0) ? "play_speed_down_to_1" : (manager.CurrentSpeedIndex == 1) ? "play_speed_up_to_2" : "play_speed_up_to_4");

            // Passes the new speed on to the running animations through the component singleton.
            APCombatHudControllerComponent.Instance.UpdateAnimationSpeed();
        }

        /// <summary>
        /// Turning auto on detaches the ability buttons from the bar. Turning it off does not
        /// restore them here.
        /// </summary>
        private void OnAutoButtonToggle(SwfCheckBox sender, bool state)
        {
            ActionPhaseManager manager = ActionPhaseManager.Instance;
            if (manager != null)
            {
                manager.Automate = state;
                GameSoundManager.Instance.PlaySound("play_combat_auto");
                if (manager.Automate)
                {
                    HideAbilityButtons();
                }
            }
        }
        
        /// <summary>
        /// Runs at the overlay's anim_out_end label. It removes this script and stops the clip so
        /// the script fires only once, then starts the battle-start sequence.
        /// </summary>
        private void OnOverlayFrameAnimEnd(MovieClip mc)
        {
            OnGenericFrameAnimEnd(mc);

            ShowBattleStartAnimations();
        }

        private void OnGenericFrameAnimEnd(MovieClip mc)
        {
            // The current frame is the one whose script just fired, so this removes exactly that
            // script.
            mc.RemoveFrameScript(mc.CurrentFrame);
            mc.Stop();
        }

        private void OnBattleBarAnimEnd(MovieClip mc)
        {
            mc.RemoveFrameScript(mc.CurrentFrame);
            mc.GotoAndStop(0);
            // Takes the finished banner off its parent, then restores input to the settings button
            // that was disabled during setup.
            mc.Parent.RemoveChild(mc);

            SettingsBtn.MouseEnabled = SettingsBtn.MouseChildren = true;
        }

        private void OnBattleUIAnimInComplete(object sender, EventArgs e)
        {
            // Unhooks the handler and stops the timer first, so the banner step runs once per
            // timer.
            mDelayTimer.Tick -= OnBattleUIAnimInComplete;
            mDelayTimer.Stop();

            ShowBattleBannerAnimation();
        }

        /// <summary>
        /// Only unsubscribes while mView exists, because the button accessors go through it.
        /// </summary>
        private void RemoveButtonListeners()
        {
            if (mView != null)
            {
                SettingsBtn.ButtonTap -= OnSettingsButtonTapped;
                SpeedBtn.ButtonTap -= OnSpeedButtonTapped;
                AutoBtnToggle.OnStateChanged -= OnAutoButtonToggle;
            }
        }
        #endregion 
    }
}
