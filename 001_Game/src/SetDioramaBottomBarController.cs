/*
 * Builds and drives the set diorama's bottom HUD button bar. Init creates the container, centers
 * it, places a draggable tool icon over the tool button and hooks camera, cancel, tool touch and
 * inventory changes. Input is passed on as the OnCameraPress, OnCancelPress, OnToolPress,
 * OnToolDrag and OnToolDrop events, with drag positions given as the icon's absolute bounds
 * center. On release the icon tweens back to its rest spot. The tool button label tracks the
 * "BrickSeparator" inventory count. Init must run before the other members, and Destroy removes
 * the listener and drops the container.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.SetDiorama;

namespace Game
{
    /// <summary>
    /// Handles the logic of tool and camera buttons, both belonging to the panel where these buttons are at the
    /// bottom middle part of the screen.
    /// </summary>
    public class SetDioramaBottomBarController
    {
        /// <summary>
        /// Tween durations for showing and hiding, and the vertical offset the tool button slides
        /// by when hidden.
        /// </summary>
        private const int kBtnAnimateInTime = 200;
        private const int kBtnAnimateOutTime = 150;
        private const int kBtnAnimationShift = 63;

        /// <summary>
        /// Tags group tweens so KillAllByTag can stop a whole group, letting a new animation cancel
        /// the one before it.
        /// </summary>
        public const int kToolSnapTweenTag = 23583683; // To identify possibly different ongoing snap animations
        public const int kCameraBtnTweenTag = 32953024;
        public const int kToolBtnTweenTag = 81933054;
        public const int kCancelBtnTweenTag = 95487573;
        public const int kToolPanelTweenTag = 55587833;

        public event Action OnCameraPress;
        public event Action OnCancelPress;
        public event Action OnToolPress;
        public event Action<Vector2> OnToolDrag;
        public event Action<Vector2> OnToolDrop;

        private ToolItemMovieClip mDragTool;
        private float mToolBtnInitY;
        /// <summary>
        /// Rest spot of the drag icon: centered horizontally on the tool button and aligned with
        /// its bottom edge.
        /// </summary>
        private Vector2 mToolIconInitPos;

        public SwfInterface.SetDiorama.BottomButtonsContainer BtnContainer { get; private set; }

        public void Init()
        {
            var profile = PlayerProfile.Instance;

            // Buttons
            BtnContainer = new SwfInterface.SetDiorama.BottomButtonsContainer();
            Game.Utils.LayoutUtils.LegoAnchor(BtnContainer, Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center, 0);
            Game.Utils.LayoutUtils.LegoAnchor(BtnContainer, Ixtarex.Engine.UI.Layout.VerticalAnchor.Center, 0);
            Game.Components.UI.UIRootNode.Instance.AddToLayer(UserInterface.UILayer.Hud, BtnContainer);

            mDragTool = new ToolItemMovieClip();
            BtnContainer.AddChild(mDragTool);
            mToolBtnInitY = BtnContainer.ToolBtn.Y;
            // Example: button X 100 and width 80 with icon width 40 gives icon X = 100 + 40 - 20 =
            // 120.
            mToolIconInitPos = new Vector2(
                BtnContainer.ToolBtn.X + BtnContainer.ToolBtn.Width/2 - mDragTool.Width/2,
                BtnContainer.ToolBtn.Y + BtnContainer.ToolBtn.Height - mDragTool.Height);

            mDragTool.X = mToolIconInitPos.X;
            mDragTool.Y = mToolIconInitPos.Y;
            mDragTool.TouchBegin += OnToolButtonTouch;
            BtnContainer.CameraBtn.ButtonTap += OnCameraButtonTapped;
            BtnContainer.CancelBtn.ButtonTap += OnCancelCameraButtonTapped;

            SetToolSeparatorText(profile.InventoryData.ItemCount("BrickSeparator"));
            profile.InventoryValueChangedEvent += OnInventoryChanged;
       
            BtnContainer.ToolBtn.Visible = true;
            // The icon starts almost transparent; a touch makes it fully opaque, and snapping
            // fades it back to 0.01.
            mDragTool.Alpha = 0.01f;
        }

        public void SetVisible(bool visibility)
        {
            // Does nothing before Init or after Destroy, while BtnContainer is null.
            if (BtnContainer == null) return;
            BtnContainer.Visible = visibility;
        }

        public void Destroy()
        {
            Game.Components.UI.UIRootNode.Instance.RemoveFromLayer(UserInterface.UILayer.Hud, BtnContainer);
            PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
            // Stops tool button tweens, whose OnComplete reads BtnContainer, before the container
            // is cleared.
            UserInterface.TweenMax.KillAllByTag(kToolBtnTweenTag);
            BtnContainer = null;
        }

        private void SetToolSeparatorText(long numTools)
        {
            BtnContainer.ToolBtn.numToolsTF.SetText(Localization.ENTRY.MULTIPLIER_AMOUNT, numTools);
        }

        private void OnCameraButtonTapped(object sender, EventArgs e)
        {
            OnCameraPress?.Invoke();
        }

        private void OnCancelCameraButtonTapped(object sender, EventArgs e)
        {
            OnCancelPress?.Invoke();
        }

        /// <summary>
        /// A drag starts on touch. Move and cancel handlers are attached for each drag and removed
        /// in OnToolRelease so they do not pile up.
        /// </summary>
        private void OnToolButtonTouch(object sender, TouchEventArgs e)
        {
            OnToolPress?.Invoke();

            var target = (ToolItemMovieClip) e.CurrentTarget;
            target.BeginDragDrop(e, sender);
            target.TouchMove += OnToolMove;
            target.DragCancel += OnToolRelease;

            GameSoundManager.Instance.PlaySound("play_menu_sets_separator_grab");

            mDragTool.Alpha = 1.0f;
        }

        private void OnToolMove(object sender, TouchEventArgs e)
        {
            var target = (ToolItemMovieClip) e.CurrentTarget;
            OnToolDrag?.Invoke(target.AbsoluteBounds.Center);
        }

        private void OnToolRelease(object sender, DragEventArgs e)
        {
            // The end of a drag arrives as DragCancel, with the dragged clip in e.Source.
            var target = (ToolItemMovieClip) e.Source;
            target.TouchMove -= OnToolMove;
            target.DragCancel -= OnToolRelease;

            // The snap tween starts before OnToolDrop listeners run.
            AnimateSnapTool();
            OnToolDrop?.Invoke(target.AbsoluteBounds.Center);
        }

        private void OnInventoryChanged(string storeId, long previous, long current)
        {
            if (storeId == "BrickSeparator")
            {
                SetToolSeparatorText(current);
            }
        }

        /// <summary>
        /// When the item is dragged and dropped, this function moves that item towards that final slot.
        /// </summary>
        public void AnimateSnapTool()
        {
            // Returning to rest reuses the show duration.
            var timeToSnap = kBtnAnimateInTime;

            // Skips the tween when the icon is already at its rest spot, leaving its alpha
            // unchanged.
            if (mToolIconInitPos.X == mDragTool.X &&
                mToolIconInitPos.Y == mDragTool.Y)
            {
                return;
            }

            UserInterface.TweenLite.To(mDragTool, timeToSnap, new UserInterface.TweenLiteArgs
            {
                X = mToolIconInitPos.X, 
                Y = mToolIconInitPos.Y, 
                Alpha = 0.01f
            }, kToolSnapTweenTag);
        }

        public void HighlightToolButton(bool highlight = true)
        {
            BtnContainer.ToolBtn.Highlighted = highlight;
        }

        public void AnimateHideToolButton(bool instant = false)
        {
            // Kills any running show or hide tween first so two tweens do not drive the button at
            // once.
            UserInterface.TweenMax.KillAllByTag(kToolBtnTweenTag);

            UserInterface.TweenLite.To(
                    BtnContainer.ToolBtn, instant ? 0 : kBtnAnimateOutTime,
                    new UserInterface.TweenLiteArgs
                    {
                        Y = mToolBtnInitY + kBtnAnimationShift, Alpha =  0,
                        OnComplete = (_, __) => BtnContainer.ToolBtn.Visible = false
                    },
                    kToolBtnTweenTag);
        }

        public void AnimateShowToolButton(bool instant = false)
        {
            // Made visible first because an earlier hide may have cleared it; alpha is then reset
            // to 0 so the fade always starts from transparent.
            BtnContainer.ToolBtn.Visible = true;
            UserInterface.TweenMax.KillAllByTag(kToolBtnTweenTag);

            BtnContainer.ToolBtn.Alpha = 0;
            UserInterface.TweenLite.To(
                BtnContainer.ToolBtn, instant ? 0 : kBtnAnimateInTime,
                new UserInterface.TweenLiteArgs { Y = mToolBtnInitY, Alpha = 1 },
                kToolBtnTweenTag);
        }

        public void AnimateShowToolPanel(bool instant = false)
        {
            // Only makes the drag icon fully transparent.
            mDragTool.Alpha = 0;
        }
    }
}
