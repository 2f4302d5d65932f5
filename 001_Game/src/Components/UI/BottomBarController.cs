/*
 * Drives the shelf's bottom HUD bar. Once the view is set up, it anchors the bar, creates a
 * separate chat button on the Hud layer, labels and wires the minifig, activities and chat
 * buttons, and subscribes to the notification manager. Each relevant notification change recounts
 * the matching notification lists and writes right and left counts into the badge named
 * "Notification" inside the matching button. Button taps play a sound and then either switch game
 * state or show a locked popup. Despawn drops the subscription and removes the chat button, which
 * is not a child of the bar's view and so must be removed on its own.
 */
using Ixtarex.Engine;
using SwfInterface;
using SwfInterface.ShelfBottomBar;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Game.Components.Notifications;
using Notification = SwfInterface.ShelfBottomBar.Notification;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfShelfBottomBarHudView))]
    public class BottomBarController : HudController, IManageableLifetime
    {
        /// <summary>
        /// Hides the base view field with the concrete bar type. It is assigned in OnSetupView, so
        /// anything that reads buttons or sizes before setup sees null.
        /// </summary>
        new private SwfShelfBottomBarHudView mView;
        public ChatButton ChatBtn;

        /// <summary>
        /// Found through the holder component on the "UI Controllers" node. Returns null when the
        /// world, its root, that node or the component is missing.
        /// </summary>
        public static BottomBarController Instance
        {
            get
            {
                if (GameApplication.Instance.World == null ||
                    GameApplication.Instance.World.Root == null ||
                    GameApplication.Instance.World.Root.GetChildByName("UI Controllers") == null)
                    return null;

                return GameApplication.Instance.World.Root.GetChildByName("UI Controllers")
                    .GetComponent<BottomBarControllerComponent>()?.Controller;
            }
        }

        /// <summary>
        /// Both button properties return null until the view is set up. Height and YPos below have
        /// no such guard and need the view first.
        /// </summary>
        public MinifigsButton MinifigsBtn
        {
            get
            {
                return mView?.MinifigsBtn;
            }
        }

        public ActivitiesButton ActivitiesBtn
        {
            get
            {
                return mView?.ActivitiesBtn;
            }
        }

        public float Height
        {
            get
            {
                return mView.Height;
            }
        }

        public float YPos
        {
            get
            {
                return mView.Y;
            }
        }

        public BottomBarController()
        {
            // Lets base visibility changes reach the bar view.
            OnVisiblilityChanged += SetVisible;
        }

        public void OnInit()
        {
            Spawn();
        }

        public void OnDestroy()
        {
            Despawn();
        }
        void SetVisible(bool visible)
        {
            mView.Visible = visible;
            // The chat button is forced hidden whatever visibility is requested, matching
            // SetupButtons.
            ChatBtn.Visible = false;
        }

        public override bool Despawn()
        {
            // Unsubscribes before the base despawn so later notification events no longer reach
            // this controller or its released buttons.
            NotificationManager notificationManager = NotificationManager.Instance;
            if (notificationManager != null)
            {
                notificationManager.NotificationChanged -= OnNotificationChangedEvent;
            }

            // The chat button was added to the Hud layer directly rather than under the bar view,
            // so it has to be removed from the layer separately.
            UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, ChatBtn);
            ChatBtn = null;
            return base.Despawn();
        }

        //IUIController functions
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfShelfBottomBarHudView;
            mView.Name = "BottomBar";
            // Anchoring uses the bar's own bounds rather than the whole view, with an offset of 7
            // from the right and bottom edges.
            mView.AnchorBounds = new Rectangle(0, 0, mView.BarBound.Width, mView.BarBound.Height);

            mView.LegoAnchor(HorizontalAnchor.RIGHT, 7f);
            mView.LegoAnchor(VerticalAnchor.BOTTOM, 7f);

            mView.Layer = UILayer.Hud;

            // Created before SetupButtons, which subscribes to its taps, and before
            // SetupNotifications, whose initial pass writes its badge.
            ChatBtn = new ChatButton();
            ChatBtn.LegoAnchor(HorizontalAnchor.LEFT, 10f);
            ChatBtn.LegoAnchor(VerticalAnchor.BOTTOM, 8f);
            UIRootNode.Instance.AddToLayer(UILayer.Hud, ChatBtn, -1);

            SetupButtons();
            SetupNotifications();
        }

        private void SetupButtons()
        {
            MinifigsBtn.TF.SetText(Localization.ENTRY.BUTTON_MINIFIGS);
            ActivitiesBtn.TF.SetText(Localization.ENTRY.BUTTON_ACTIVITIES);
            ChatBtn.Visible = false;

            ChatBtn.ButtonTap += OnChatClicked;
            MinifigsBtn.ButtonTap += OnMinifigClicked;
            ActivitiesBtn.ButtonTap += OnActivitiesClicked;
        }

        private void SetupNotifications()
        {
            NotificationManager notificationManager = NotificationManager.Instance;
            // Subscribes first and then reads the current counts, so the badges start correct
            // instead of waiting for the next change event.
            notificationManager.NotificationChanged += OnNotificationChangedEvent;

            GetInitialNotifications();
        }

        private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
        {
            // Only these six types touch the bar; every other notification type is ignored.
            switch (e.Type)
            {
            case NotificationType.MinifigRankUpReady:
            case NotificationType.MinifigAbilityRankUpReady:
            case NotificationType.MinifigCanEquipGear:
            case NotificationType.MinifigGearTierUpReady:
            case NotificationType.ActivitiesUpdated:
            case NotificationType.ChatUpdated:
                HandleNotifications(e.Type);
                break;
            }
        }

        private void HandleNotifications(NotificationType type)
        {
            NotificationManager notificationManager = NotificationManager.Instance;
            int rightCount = 0;
            int leftCount = 0;
            SwfButtonSimple button;
            // Any minifig type recounts all four minifig lists because they share one badge. For
            // example, 2 rank-up and 1 gear tier-up give a right count of 3, while 3 ability
            // rank-up and 0 equip give a left count of 3. A missing list counts as 0. Activities
            // and chat set only the right count and leave left at 0.
            switch (type)
            {
            case NotificationType.MinifigRankUpReady:
            case NotificationType.MinifigAbilityRankUpReady:
            case NotificationType.MinifigCanEquipGear:
            case NotificationType.MinifigGearTierUpReady:

                int minifigCanRankUp = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MinifigRankUpReady)?.Count ?? 0;
                int minifigAbilityCanRankUp = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MinifigAbilityRankUpReady)?.Count ?? 0;
                int minifigCanEquip = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MinifigCanEquipGear)?.Count ?? 0;
                int minifigCanTierUp = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MinifigGearTierUpReady)?.Count ?? 0;

                rightCount = minifigCanRankUp + minifigCanTierUp;
                leftCount = minifigAbilityCanRankUp + minifigCanEquip;
                button = MinifigsBtn;
                break;

            case NotificationType.ActivitiesUpdated:
                int activitiesNotifications = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.ActivitiesUpdated)?.Count ?? 0;
                rightCount = activitiesNotifications;
                button = ActivitiesBtn;
                break;
            case NotificationType.ChatUpdated:
                int chatCount = notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.ChatUpdated)?.Count ?? 0;
                rightCount = chatCount;
                button = ChatBtn;
                break;
            // Logs and returns before any badge is touched, since button would otherwise be
            // unassigned.
            default:
                Common.LogUtils.Error($"Unable to Handle notifications for type {type}.");
                return;
            }

            // The badge is looked up by child name; a button without a "Notification" child is
            // left unchanged.
            Notification notification = button.GetChildByName<Notification>("Notification");
            notification?.SetNotificationCount(rightCount, leftCount);
        }

        private void GetInitialNotifications()
        {
            // One minifig call is enough because that case reads all four minifig lists.
            HandleNotifications(NotificationType.MinifigRankUpReady);
            HandleNotifications(NotificationType.ActivitiesUpdated);
            HandleNotifications(NotificationType.ChatUpdated);
        }

        private void OnChatClicked(object sender, System.EventArgs e)
        {
            GameSoundManager.Instance?.PlaySound("play_menu_chat");
            // Chat always answers with a generic locked popup rather than opening anything.
            LockedPopupController.SpawnGeneric("Chat Locked", null, null);
        }
        private void OnActivitiesClicked(object sender, System.EventArgs e)
        {
            GameSoundManager.Instance?.PlaySound("play_menu_todo");
            GameStateManager gameStateManager = GameStateManager.Instance;
            // Without a state manager, the tap only plays its sound.
            if (gameStateManager != null)
            {
                gameStateManager.GoToState(new GSActivities());
            }
        }
        private void OnMinifigClicked(object sender, System.EventArgs e)
        {
            GameSoundManager.Instance?.PlaySound("play_menu_minifigs");
            GameStateManager gameStateManager = GameStateManager.Instance;
            if (gameStateManager != null)
            {
                gameStateManager.GoToState(new GSMinifigCollection());
            }
        }
    }
}
