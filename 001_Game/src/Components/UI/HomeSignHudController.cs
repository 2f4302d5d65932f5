/*
 * Keeps a name sign and a build button for each town-square object type on one HUD layer, holding
 * at most one of each per type in two dictionaries. Signs and buttons can be added before the view
 * exists, and OnSetupView clears the view and attaches everything stored so far. Each sign shows a
 * notification count read from NotificationManager, both when the sign is added and when the
 * manager reports set rank-up, free-gacha or event changes. Build-button taps are forwarded
 * through OnBuildButtonTapped with the button's type. OnInit subscribes and spawns, and OnDestroy
 * unsubscribes, removes everything and despawns.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Localization;
using SwfInterface.HomeSignHud;
using UserInterface;
using System.Collections.Generic;
using System;
using Game.Components.Notifications;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfHomeSignHudView))]
    public class HomeSignHudController : HudController
    {
        private SwfHomeSignHudView mView;
        /// <summary>
        /// Dictionary.Add throws on a duplicate type, so repeated placement should go through the
        /// AddOrUpdate methods.
        /// </summary>
        private Dictionary<TownSquareObjectType, SignMovieClip> mSigns = new Dictionary<TownSquareObjectType, SignMovieClip>();
        private Dictionary<TownSquareObjectType, BuildButton> mButtons = new Dictionary<TownSquareObjectType, BuildButton>();

        public event Action<TownSquareObjectType> OnBuildButtonTapped;
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfHomeSignHudView;
            mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.NONE, 0);
            mView.Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor.NONE, 0);
            // The view is emptied before the stored signs and buttons are re-attached, so a
            // rebuilt view ends up with each one exactly once.
            mView.RemoveAllChildren();
            SpawnAllSigns();
            foreach (var buttonInMap in mButtons)
            {
                mView.AddChild(buttonInMap.Value);
            }
            mView.MouseEnabled = false;

            OnVisiblilityChanged += HomeSignHudController_OnVisiblilityChanged;
        }

        private void HomeSignHudController_OnVisiblilityChanged(bool obj)
        {
            if(obj)
            {
                // Need animation restart when user exit & come back to join.
                foreach (var signInMap in mButtons)
                {
                    signInMap.Value.PlayShineAnimation(50, true);
                }
            }
        }

        public void OnInit()
        {
            NotificationManager.Instance.NotificationChanged += OnNotificationChangedEvent;
            Spawn();
        }

        public void OnDestroy()
        {
            NotificationManager.Instance.NotificationChanged -= OnNotificationChangedEvent;
            // Signs and buttons are detached while mView is still available, before Despawn.
            RemoveAllSigns();
            RemoveAllButtons();
            Despawn();
        }

        public void AddSign(TownSquareObjectType signType, Vector2 anchorPos)
        {
            SignMovieClip signWithTF = new SignMovieClip();


            if (signWithTF.SetNameTF != null)
            {
                signWithTF.SetNameTF.AntiSpillType = AntiSpillType.Normal;
                signWithTF.SetNameTF.SetText(signType.GetLoc());
            }
            else
            {
                LogUtils.Error("Wtf.. how is a sign text field null?");
            }

            signWithTF.X = anchorPos.X;
            signWithTF.Y = anchorPos.Y;
            signWithTF.MouseEnabled = signWithTF.MouseChildren = false;

            // Stored even when there is no view yet; SpawnAllSigns attaches it during setup.
            mSigns.Add(signType, signWithTF);

            // The comparison with false holds only when mView is non-null and not disposed; a null
            // view yields null, which is not false.
            if (mView?.IsDisposed == false)
            {
                SpawnSignOnStage(signWithTF);
            }
            
            // Shows the manager's current count right away instead of waiting for the next change
            // event.
            HandleNotifications(signType);
        }

        public void AddOrUpdateSign(TownSquareObjectType signType, Vector2 anchorPos)
        {
            SignMovieClip sign;
            // TryGetValue leaves sign null when the type is missing, which selects the add path.
            mSigns.TryGetValue(signType, out sign);
            if (sign == null)
            {
                AddSign(signType, anchorPos);
            }
            else
            {
                sign.X = anchorPos.X;
                sign.Y = anchorPos.Y;
            }
        }

        public void AddBuildButton(TownSquareObjectType signType, Vector2 anchorPos)
        {
            BuildButton button = new BuildButton();

            button.TF.AntiSpillType = AntiSpillType.Normal;
            button.TF.SetText(ENTRY.BTN_BUILD);

            // Both coordinates are shifted by half the button's width; for example, a 100-wide
            // button at (400, 300) is placed at (350, 250).
            button.X = anchorPos.X - button.Width / 2;
            button.Y = anchorPos.Y - button.Width / 2;
            // The lambda captures signType, so each button reports its own type when tapped.
            button.ButtonTap += (sender, eventArgs) => BuildButtonTapped(signType);
            
      
            mButtons.Add(signType, button);

            // Unlike signs, buttons only need a non-null view here; otherwise OnSetupView adds
            // them later from mButtons.
            if (mView != null)
            {
                mView.AddChild(button);
            }
        }

        public void AddOrUpdateBuildButton(TownSquareObjectType signType, Vector2 anchorPos)
        {
            BuildButton button;
            mButtons.TryGetValue(signType, out button);
            if (button == null)
            {
                AddBuildButton(signType, anchorPos);
            }
            else
            {
                button.X = anchorPos.X - button.Width / 2;
                button.Y = anchorPos.Y - button.Width / 2;
            }
        }

        public BuildButton GetBuildButton(TownSquareObjectType type)
        {
            // Returns null when no button is stored for the type.
            if (mButtons == null || !mButtons.ContainsKey(type))
                return null;

            return mButtons[type];
        }

        private void SpawnAllSigns()
        {
            foreach (var pair in mSigns)
            {
                // Skips signs that are already children of the view, so they are not added and
                // resized twice.
                if (!pair.Value.IsChildOf(mView))
                {
                    SpawnSignOnStage(pair.Value);
                }
            }
        }

        public void RemoveBuildButtonFromStage(TownSquareObjectType signType)
        {
            BuildButton button;
            mButtons.TryGetValue(signType, out button);
            if (button != null)
            {
                mView.RemoveChild(button);
                mButtons.Remove(signType);
            }
        }

        private void SpawnSignOnStage(SignMovieClip signMC)
        {
            mView.AddChild(signMC);

            // The margin is the name field's X less 5, and it is applied on both sides of the
            // text; dividing by BG.ScaleX converts it to the backer's local units. Example: X 25,
            // text width 100 and ScaleX 2 give (40 + 100) / 2 = 70.
            float extraWidth = signMC.SetNameTF.X - 5;
            signMC.BG.Backer.ResizeWidth((extraWidth * 2 + signMC.SetNameTF.RawTextField.TextWidth) / signMC.BG.ScaleX);

            // The badge sits at the background's right edge, pulled left by a quarter of its own
            // width so it overlaps the corner.
            signMC.Notification.X = signMC.BG.X + signMC.BG.Width - signMC.Notification.Width / 4;
        }
    
        public void RemoveSign(TownSquareObjectType signType)
        {
            SignMovieClip sign;
            mSigns.TryGetValue(signType, out sign);
            if (sign != null)
            {
                mView.RemoveChild(sign);
                mSigns.Remove(signType);
            }
        }
            
        public void RemoveAllSigns()
        {
            // The loop only detaches the signs, and the dictionary is cleared afterwards, so it is
            // never changed while being enumerated.
            foreach (var signInMap in mSigns)
            {
                mView.RemoveChild(signInMap.Value);
            }

            mSigns.Clear();
        }

        public void RemoveAllButtons()
        {
            foreach (var signInMap in mButtons)
            {
                mView.RemoveChild(signInMap.Value);
            }

            mButtons.Clear();
        }
        private void BuildButtonTapped(TownSquareObjectType buildingType)
        {
            OnBuildButtonTapped?.Invoke(buildingType);
        }

        private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
        {
            // Maps each notification type to the sign that shows it; other types are ignored.
            switch (e.Type)
            {
                case NotificationType.SetRankUpReady:
                    HandleNotifications(TownSquareObjectType.Sets);
                    break;
                case NotificationType.FreeGachaReady:
                    HandleNotifications(TownSquareObjectType.Shop);
                    break;
                case NotificationType.EventAvailable:
                    HandleNotifications(TownSquareObjectType.Events);
                    break;
                default:
                    break;
            }
        }

        private void HandleNotifications(TownSquareObjectType signType)
        {
            int notificationCount = 0;
            var manager = NotificationManager.Instance;
            switch (signType)
            {
                case TownSquareObjectType.Sets:
                    // The null-conditional chain yields 0 when the manager or the stored list is
                    // missing.
                    notificationCount = manager?.Get<CloneableList<ItemIdNotificationData>>(NotificationType.SetRankUpReady)?.Count ?? 0;
                    break;
                case TownSquareObjectType.Shop:
                    notificationCount = manager?.Get<CloneableList<ItemIdNotificationData>>(NotificationType.FreeGachaReady)?.Count ?? 0;
                    break;
                case TownSquareObjectType.Events:
                    notificationCount = manager?.Get<CloneableList<ItemIdNotificationData>>(NotificationType.EventAvailable)?.Count ?? 0;
                    break;
                default:
                    break;
            }
            SetNotificationCount(signType, notificationCount);
        }

        private void SetNotificationCount(TownSquareObjectType signType, int numNotifications)
        {
            SignMovieClip sign;
            mSigns.TryGetValue(signType, out sign);
            // Types without a sign are silently skipped.
            if (sign != null)
            {
                sign.Notification.SetNotificationCount(numNotifications, 0);
            }
        }
    }
}
