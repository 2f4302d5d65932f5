/*
 * Controls the horizontal item picker shown under the team slot being edited. Setup builds the
 * selector on the HUD layer, wires the list callbacks and the filter and sort checkboxes, and
 * starts hidden. SetData stores the slot controller and wraps each data item in mDisplayedItems.
 * The scroll list then calls back by index, so OnItemSet styles a clip and OnItemTapped raises
 * OnItemSelected with the matching data. ShowOrMoveArrow points one of two arrows at the slot.
 * Setup must run first, and Cleanup drops the view and target.
 */
using System;
using System.Collections.Generic;
using SwfInterface.TeamSelection;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Game.Components.UI.Data;

namespace Game.Components.UI
{
	internal class TeamSelectionItemListController
	{
        public event Action OnFilterRequested;
        public event Action OnSortRequested;
        /// <summary>
        /// Passes the ControllerTarget current at tap time together with the tapped item's data.
        /// </summary>
        public event Action<TeamSelection3dControllerBase, CollectionUIData> OnItemSelected;

        // List Constants
        public const float kHPadding = 40;
        /// <summary>
        /// Tags the arrow slide tweens so that ShowOrMoveArrow can kill all of them at once.
        /// </summary>
        const int kTweenTag = 43940343;
        /// <summary>
        /// Inset on both sides of the list. For example, a width of 600 puts the list at X 17 with
        /// a width of 566.
        /// </summary>
        const float kListMargins = 17;

        // Animation
        TweenLite mAnimationTween;

        // Data
        List<TeamSelectionListItemController> mDisplayedItems = new List<TeamSelectionListItemController>();
        public TeamSelection3dControllerBase ControllerTarget { get; private set; }

        // Accessors
        public ItemSelector View { get; private set; }
        /// <summary>
        /// Set as soon as Show or Hide is called, not when the fade ends, and taps are ignored
        /// while it is true.
        /// </summary>
        public bool IsHidden { get; private set; }

		// ------------------------------------------------------------
        // Setup
        // ------------------------------------------------------------
        public void Setup()
        {
            Cleanup();

            // Generate and position UI
            View = new ItemSelector();
            Game.Utils.LayoutUtils.LegoAnchor(View, HorizontalAnchor.LEFT, kHPadding, true);
            UIRootNode.Instance.AddToLayer(UILayer.Hud, View, 0);

            // Setup scroll list
            View.List.Init(typeof(ListItem), new HorizontalLayout() { HSpacing = -10 }, true);

            // Events
            View.List.OnItemSet += OnItemSet;
			View.List.OnItemTapped += OnItemTapped;

            // Checkbox events
            SetupFilter(View.FilterChk, "FILTER", OnFilterCheckboxTriggered);
            // Both checkboxes get the same label layout and handler wiring, and both are then
            // hidden.
            SetupFilter(View.SortChk, "SORT", OnSortCheckboxTriggered);

            // Initial state
            View.FilterChk.Visible = false;
            View.SortChk.Visible = false;

            // Hide
            Hide(0);
        }

		public void Show(int durationMS = 0)
		{
            // Kill previous
            mAnimationTween?.Kill();

            // Create and execute a new one.
            mAnimationTween = TweenLite.To(View, durationMS, new UserInterface.TweenLiteArgs()
            {
                Alpha = 1,
            });

            // Show fades only the whole view, so arrows zeroed by Hide reappear only when
            // ShowOrMoveArrow runs again.
            IsHidden = false;
		}

		public void Hide(int durationMS = 0)
        {
            // Kill previous
            mAnimationTween?.Kill();

            // Create and execute a new one.
            mAnimationTween = TweenLite.To(View, durationMS, new UserInterface.TweenLiteArgs()
            {
                Alpha = 0,
            });

            View.SetArrow.Alpha = 0;
            View.MinifigArrow.Alpha = 0;
            IsHidden = true;
        }

        public void UpdateUIPosition()
		{
			if (View == null || ControllerTarget== null) { return; }

            // Move to the target
            Vector2 uiPos = ControllerTarget.GetPosition() / new Vector2(UIRootNode.Instance.ScaleX, UIRootNode.Instance.ScaleY);
			// Only Y follows the target, 10 units below it, while X stays where the left anchor
			// put it.
			View.Y = uiPos.Y + 10;
		}

        public void SetWidth(float width)
        {
            // Resize mask
            View.BG.ResizeWidth(width);

            // Minifig arrow start position
            View.MinifigArrow.X = 0;

            // List
            View.List.X = kListMargins;
            View.List.ResizeWidth(width - kListMargins * 2);  

            // Center message in remaining space.
            View.UnavailableTF.X = (width - View.UnavailableTF.Width) / 2f;

			// Refresh for Preview Buttons
			Refresh();

            // Re-anchor and rebuild the gradient mask.
            View.Anchor(HorizontalAnchor.LEFT, 0);
            View.List.RemoveMask();
            // The fade spans 25 units at each end. For example, a list 500 wide gives 0.05, so the
            // stops are 0, 0.05, 0.95 and 1. The old mask is removed first so masks do not stack.
            float gradient = 25 / View.List.Width;
            View.List.AddGradientMask(new float[]{ 0, gradient, 1 - gradient, 1 } );

			// Fixes dynamic change when switching to non-toggable categories (morale).
            if (ControllerTarget != null) { ShowOrMoveArrow(ControllerTarget, false); }
        }

		/// <summary>
		/// mDisplayedItems is rebuilt in uiData order so that the list's indices map straight onto
		/// it.
		/// </summary>
		public void SetData(TeamSelection3dControllerBase controller, IEnumerable<CollectionUIData> uiData)
        {
			// Which data are we showing right now?
			ControllerTarget = controller;

			// Clear previous data
            mDisplayedItems.Clear();

            // Cycle through the returned array
            uiData.ForEach(data => mDisplayedItems.Add(new TeamSelectionListItemController(data)));

            // This will be the length of the data array
            View.List.DataLength = mDisplayedItems.Count;

            // Update UI
			View.TitleTF.SetText(ControllerTarget.GetTitle());
            // The unavailable message shows only when there are no items.
            View.UnavailableTF.Visible = uiData.GetCount() == 0;
			View.UnavailableTF.SetText(controller.GetUnavailableText());

			// Determine where the arrow should go
			ShowOrMoveArrow(controller, true);
        }

        public void CancelFilterStates()
        {
            View.FilterChk.SetCheckState(false, false);
            View.SortChk.SetCheckState(false, false);
        }

		public void Refresh(int position = 0)
        {
            // The position is clamped into the data range, so 12 with 5 items shows from index 4.
            View.List.DisplayList(GameMath.Clamp(position, 0, View.List.DataLength - 1));
        }

		public void Cleanup()
        {
            if (View != null)
            {
                // Remove from layer
                UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, View);

                // Release
                View = null;
            }
			
			ControllerTarget = null;
        }

		// ------------------------------------------------------------
        // Events
        // ------------------------------------------------------------
        void OnItemTapped(MovieClip sender, int index)
        {
            // Taps are ignored while the view is hidden or fading out.
            if (IsHidden) {  return; }
            OnItemSelected?.Invoke(ControllerTarget, mDisplayedItems[index].Data);
        }

        void OnItemSet(MovieClip sender, int index)
        {
            // The list reuses clips, so each index restyles whatever clip it is handed.
            mDisplayedItems[index].Setup(sender as ListItem);
        }

		/// <summary>
		/// Running arrow slides are killed first so an old slide cannot finish at the previous
		/// slot. Minifig targets use arrow frame 1 for a guest and frame 0 otherwise. A set slot
		/// with no set uses frame 2, and a chosen set shows the fixed set arrow. Other controllers
		/// leave both arrows as they are.
		/// </summary>
		void ShowOrMoveArrow(TeamSelection3dControllerBase target, bool animate = true)
		{
            // Kill previous tween
            TweenMax.KillAllByTag(kTweenTag);

            // Move arrow
            float xPos = View.GlobalToLocal(target.GetPosition()).X;
			// In this branch the arrow moves before its alpha is set to 1, so an arrow hidden
			// until now jumps into place rather than sliding.
			if (target is TeamSelection3dMinifigController)
			{
				// Move Arrow
				MoveTopArrow(xPos, animate);

				// Delegate character display
				View.SetArrow.Alpha = 0;
				View.MinifigArrow.Alpha = 1;
				View.MinifigArrow.GotoAndStop((target is TeamSelection3dGuestMinifigController) ? 1 : 0);
			}
			else if (target is TeamSelection3dSetController)
			{
				// We currently have a built set so display that arrow and hide the old one.
				var setCtrlr = target as TeamSelection3dSetController;
				if (string.IsNullOrEmpty(setCtrlr.SelectedSetId))
                { 
					// Move Arrow
					View.SetArrow.Alpha = 0;
					View.MinifigArrow.Alpha = 1;
					MoveTopArrow(xPos, animate);
					View.MinifigArrow.GotoAndStop(2);
				}
				else
				{
					View.SetArrow.Alpha = 1;
					View.MinifigArrow.Alpha = 0;
				}
			}
		}

		/// <summary>
		/// The arrow is clamped so it cannot overhang the right edge. For example, with a
		/// background of 1000, an arrow of 60 and an xPos of 980, it lands at 940.
		/// </summary>
		void MoveTopArrow(float xPos, bool animate = true)
        {
            // Get relative position (image is not centered)
            float ArrowX = GameMath.Min(xPos, View.BG.Width - View.MinifigArrow.Width);

            // null, 0 or disabled mean no animation
            if (View.MinifigArrow.Alpha == 0 || !animate)
            {
                // A hidden arrow or a non-animated call moves the arrow at once.
                View.MinifigArrow.X = ArrowX;
            }
            else
            {
                // Determine the speed based on the distance.
                int distance = (int)GameMath.Clamp(GameMath.Abs(View.MinifigArrow.X - ArrowX) / 2, 150f, 300f);

                // Animate
                TweenLite.To(View.MinifigArrow, distance, new UserInterface.TweenLiteArgs()
                {
                    X = ArrowX,
                    Ease = Easing.Quadratic.EaseInOut
                }, kTweenTag);
            }
        }

        // ------------------------------------------------------------
        // Utility
        // ------------------------------------------------------------
        void SetupFilter(FilterCheckBox checkbox, string locId, SwfCheckBox.StateChangedDelegate callback)
		{
			// On State
			checkbox.On.Clip.TF.SetText(locId);
			// The label is placed so that its text ends 5 units left of the arrow.
			checkbox.On.Clip.TF.X = checkbox.On.Clip.Arrow.X - checkbox.On.Clip.TF.RawTextField.TextWidth - 5;

			// Off State
			checkbox.Off.Clip.TF.SetText(locId);
			checkbox.Off.Clip.TF.X = checkbox.Off.Clip.Arrow.X - checkbox.Off.Clip.TF.RawTextField.TextWidth - 5;

            // Hookup event
            checkbox.OnStateChanged -= callback;
            // Unsubscribing first keeps a repeated Setup from firing the callback twice.
            checkbox.OnStateChanged += callback;
        }

        void OnFilterCheckboxTriggered(SwfCheckBox sender, bool state)
        {
            // Only the checked transition raises the event, and unchecking does nothing.
            if (state) { OnFilterRequested?.Invoke(); }
        }

        void OnSortCheckboxTriggered(SwfCheckBox sender, bool state)
        {
            if (state) { OnSortRequested?.Invoke(); }
        }
	}
}
