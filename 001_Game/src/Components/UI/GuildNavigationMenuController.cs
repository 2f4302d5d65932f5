/*
 * Drives the guild navigation menu. OnSetupView receives the view, anchors it at the bottom
 * centre, and creates a separate banner button on the menu layer at the top left. SetData reads
 * the player's guild from the server manager, styles the banner when a guild exists, and then sets
 * button labels, visibility and tap handlers. Button taps are re-raised as events for other code
 * to act on. SetData needs the banner that OnSetupView creates, so it must run after view setup.
 */
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Common;
using Game.Localization;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Game.Utils;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.GuildNavigation;
using System;
using UserInterface;
using static UserInterface.UIUtils;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfGuildNavigationMenuView))]
    public class GuildNavigationMenuController : MenuController
    {
        #region Properties

        private SwfGuildNavigationMenuView mNavigationModule;
        /// <summary>
        /// The banner is added to the menu layer rather than to the navigation view, so it has to
        /// be removed from that layer explicitly.
        /// </summary>
        private ManageBannerButton mBannerModule;

        /// <summary>
        /// A null value means no guild. It is captured by SetData and read later by the manage
        /// handler.
        /// </summary>
        private GuildData mGuildData;

        /// <summary>
        /// True only when a view has been assigned and it is currently on a stage.
        /// </summary>
        public bool IsStageAvailable
        {
            get
            {
                return mNavigationModule?.Stage != null;
            }
        }

        #endregion

        #region Actions

        public event Action OnCreateSelected;
        public event Action OnRaidsSelected;
        public event Action OnEventsSelected;
        public event Action<GuildData> OnManageSelected;
        public event Action OnSearchSelected;
        public event Action OnShopSelected;
        public event Action OnExchangeSelected;
        public event Action OnLeaderboardsSelected;

        #endregion


        protected override void OnSetupView(IUIView view)
        {
            // The as cast gives null for any other view type.
            SetupModules(view as SwfGuildNavigationMenuView);
        }

        #region Module Setup

        private void SetupModules(SwfGuildNavigationMenuView navigationModule)
        {
            #region Navigation Module

            mNavigationModule = navigationModule;

            #endregion

            #region Banner Module

            // A new banner is created and added to the layer on each view setup.
            mBannerModule = new ManageBannerButton();

            
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mBannerModule);
            mBannerModule.LegoAnchor(VerticalAnchor.TOP);
            mBannerModule.LegoAnchor(HorizontalAnchor.LEFT, 50,true);

            #endregion


            mNavigationModule.LegoAnchor(VerticalAnchor.BOTTOM);
            mNavigationModule.LegoAnchor(HorizontalAnchor.CENTER);
            
            // Ties the banner's lifetime to the navigation view, because the layer still holds the
            // banner after the view is gone.
            mNavigationModule.RemovedFromStage += OnRemovedFromStage;
        }

        private void OnRemovedFromStage(object sender, EventArgs e)
        {
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mBannerModule);
        }

        /// <summary>
        /// Assumes SetupModules has already assigned both modules.
        /// </summary>
        private void SetupButtons(bool hasGuild)
        {
            #region Text

            mNavigationModule.RaidInfo.TitleTF.IsUpperCase = true;
            mNavigationModule.EventInfo.TitleTF.IsUpperCase = true;
            mNavigationModule.ShopBtn.TF.IsUpperCase = true;
            mNavigationModule.MFSharingBtn.TF.IsUpperCase = true;

            // Only the buttons that will be visible in the current state get their labels.
            if (hasGuild)
            {
                mNavigationModule.RaidInfo.TitleTF.Text = GUILDS.BUTTON_RAIDS;
                mNavigationModule.EventInfo.TitleTF.Text = GUILDS.BUTTON_EVENTS;
                mNavigationModule.ShopBtn.TF.Text = GUILDS.BUTTON_SHOP;
                mNavigationModule.MFSharingBtn.TF.Text = GUILDS.BUTTON_EXCHANGE;
            }
            else
            {
                mNavigationModule.CreateGuildBtn.TF.Text = GUILDS.BUTTON_CREATE_GUILD;
                mNavigationModule.SearchBtn.TF.Text = hasGuild ? GUILDS.BUTTON_SEARCH : GUILDS.BUTTON_JOIN_GUILD;
            }

            #endregion

            #region Buttons Visibility

            // The chained assignment gives all five elements the same visibility, so the banner
            // shows only when the player has a guild.
            mNavigationModule.EventInfo.Visible = mNavigationModule.RaidInfo.Visible =
                mNavigationModule.ShopBtn.Visible = mNavigationModule.MFSharingBtn.Visible = mBannerModule.Visible = hasGuild;
            // These two buttons are the inverse set, shown only when there is no guild.
            mNavigationModule.CreateGuildBtn.Visible = mNavigationModule.SearchBtn.Visible = !hasGuild;
            #endregion

            // Removing each handler before adding it keeps exactly one subscription per button.
            // Without this, every repeated SetData call would make a single tap raise the event
            // once more.
            mNavigationModule.CreateGuildBtn.ButtonTap -= OnManageButtonTapped;
            mNavigationModule.SearchBtn.ButtonTap -= OnSearchButtonTapped;
            mNavigationModule.ShopBtn.ButtonTap -= OnShopButtonTapped;
            mNavigationModule.MFSharingBtn.ButtonTap -= OnExchangeButtonTapped;

            mNavigationModule.CreateGuildBtn.ButtonTap += OnManageButtonTapped;
            mNavigationModule.SearchBtn.ButtonTap += OnSearchButtonTapped;
            mNavigationModule.ShopBtn.ButtonTap += OnShopButtonTapped;
            mNavigationModule.MFSharingBtn.ButtonTap += OnExchangeButtonTapped;

            // The banner and the create button share a handler, which picks create or manage from
            // mGuildData.
            mBannerModule.ButtonTap -= OnManageButtonTapped;
            mBannerModule.ButtonTap += OnManageButtonTapped;
        }
        #endregion

        #region Setup
        /// <summary>
        /// Can be called again to refresh the menu after the player's guild state changes.
        /// </summary>
        public void SetData()
        {
            mGuildData = CreateGuildData();
            bool hasGuild = mGuildData != null;

            if (hasGuild)
            {
                // Banner styling is skipped without a guild because the banner is hidden in that
                // case.
                mBannerModule.Icon.SwapImage(mGuildData.IconPath, MovieClipScaleMode.ConstrainAll);
                var bannerColor = Common.ColorUtils.Color32FromRGB(mGuildData.IconBackerColor, 255);
                var borderColor = Common.ColorUtils.Color32FromRGB(mGuildData.IconBorderColor, 255);
                UIUtils.Tint(mBannerModule.BackgroundTint, bannerColor);
                UIUtils.Tint(mBannerModule.BorderTint, borderColor); // border color
            }

            SetupButtons(hasGuild);
        }

        private GuildData CreateGuildData()
        {
            // Callers treat a null result as the player having no guild.
            return TorNetServerManager.Instance.MyGuildData;
        }
        #endregion

        #region Events
        private void OnRaidsButtonTapped(object sender, EventArgs touchEvent)
        {
            OnRaidsSelected?.Invoke();
        }

        private void OnEventsButtonTapped(object sender, EventArgs touchEvent)
        {
            OnEventsSelected?.Invoke();
        }

        private void OnManageButtonTapped(object sender, EventArgs touchEvent)
        {
            // The decision uses the data stored by the last SetData, not a fresh server read.
            if (mGuildData == null)
            {
                // User has no guild
                OnCreateSelected?.Invoke();
            }
            else
            {
                OnManageSelected?.Invoke(mGuildData);
            }
        }

        private void OnSearchButtonTapped(object sender, EventArgs touchEvent)
        {
            OnSearchSelected?.Invoke();
        }

        private void OnShopButtonTapped(object sender, EventArgs touchEvent)
        {
            OnShopSelected?.Invoke();
        }

        private void OnExchangeButtonTapped(object sender, EventArgs touchEvent)
        {
            OnExchangeSelected?.Invoke();
        }

        private void OnLeaderboardsButtonTapped(object sender, EventArgs touchEvent)
        {
            OnLeaderboardsSelected?.Invoke();
        }
        #endregion
    }
}
