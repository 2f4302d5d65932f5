/*
 * Wraps a CSScrollableList that is laid over a Flash clip's "mc_container" child, or over the clip
 * itself when there is no such child. Init builds the list at the container's size and position,
 * inserts it into the container's parent at the container's index, and hides the container. Until
 * Init has run, properties return fallback values, and setters, resizes and mask calls do nothing,
 * some with an assert or a logged error. The list's item, selection, tap, hold, scroll, index and
 * count events are relayed as this class's own events, with display items cast to MovieClip.
 * IsScrolling tracks the span from a Move to a MoveEnd.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using System;

namespace SwfInterface
{
	public class SwfScrollableList : SwfMovieClip
	{
		#region Public Events
		/// <summary>
		/// sender is the item's display object cast to MovieClip, null if it is not one; index is
		/// the event's item index.
		/// </summary>
		public delegate void IndexedItemHandler(MovieClip sender, int index);

		public event IndexedItemHandler OnItemSet;
		public event IndexedItemHandler OnItemRemoved;
		public event IndexedItemHandler OnItemSelected;
		public event IndexedItemHandler OnItemDeselected;
		public event IndexedItemHandler OnItemTapped;
		public event IndexedItemHandler OnItemHold;

		public delegate void IndexDifferenceHandler(int previous, int current);
		/// <summary>
		/// Raised from the list's ValueChange, with both values truncated to int.
		/// </summary>
		public event IndexDifferenceHandler OnIndexChanged;

		public event Action OnIdle;
		public event Action<UserInterface.CSScrollEventArgs> OnScroll;
		public event Action OnSelectedItemChanged;

		public event EventHandler OnDataLengthChanged;
		#endregion

		#region Public Properties
		public UserInterface.CSScrollableList List { get; private set; }
		public bool IsInit { get; private set; }
		/// <summary>
		/// The getter reports whether input is disabled, and the setter turns dragging off when input
		/// is turned off.
		/// </summary>
		public bool Disabled
		{
			// Reports disabled when either mouse flag is off; the setter sets both flags together.
			get => !(MouseEnabled && MouseChildren);
			set
			{
				MouseEnabled = MouseChildren = !value;

				if (List != null)
				{
					List.AllowDrag = !value;
				}
			}
		}

		public float ColumnSpacing
		{
			// -1 means there is no list or its layout is not a UILayout; the setter then does
			// nothing.
			get => List?.Layout is UILayout layout ? layout.HSpacing : -1;
			set
			{
				if (List?.Layout is UILayout layout)
				{
					layout.HSpacing = value;
				}
			}
		}
		public float RowSpacing
		{
			get => List?.Layout is UILayout layout ? layout.VSpacing : -1;
			set
			{
				if (List?.Layout is UILayout layout)
				{
					layout.VSpacing = value;
				}
			}
		}

		public bool IsScrolling { get; private set; } = false;
		/// <summary>
		/// Setting the count also toggles dragging, so a list set to 0 items cannot be dragged. The
		/// getter returns 0 when there is no list.
		/// </summary>
		public int DataLength
		{
			get => List?.ItemCount ?? 0;
			set
			{
				if (List != null)
				{
					List.ItemCount = value;
					AllowDrag = List.ItemCount > 0;
				}
			}
		}
		#endregion

		#region Private Fields
		private const float kDefaultFriction = .85f;
		/// <summary>
		/// Kept here so the value survives re-initialisation; each new-style Init copies it into
		/// the list's input.
		/// </summary>
		private float mFriction = kDefaultFriction;
		#endregion

		public SwfScrollableList()
		{
			// Hidden at construction; Init briefly shows it while measuring and placing the list,
			// then hides it again.
			GetContainer().Visible = false;
		}

		#region With_UILayout
		/// <summary>
		/// Calling this again detaches the previous list from its parent and builds a new one.
		/// Returns true on every path.
		/// </summary>
		public bool Init(Type itemType, UILayout layout, bool autoMask = true)
		{
			SwfMovieClip container = GetContainer();
			container.Visible = true;

			// Init list
			if (List != null)
			{
				List.Parent?.RemoveChild(List);
			}

			// The list takes the container's current size, and its position is copied below so it
			// covers the container exactly.
			Rectangle dims = new Rectangle(0, 0, container.Width, container.Height);
			List = new UserInterface.CSScrollableList(itemType, layout, dims)
			{
				// Needed to be kept for CS
				X = container.X,
				Y = container.Y,

				// For AddChild search
				Name = "CS_" + Name
			};

			// hook up list events
			List.ItemData += OnListItemData;
			List.ItemDisposed += OnListItemDisposed;
			List.ItemSelect += OnListItemSelect;
			List.ItemDeselect += OnListItemDeselect;
			List.Move += OnScrolling;
			List.MoveEnd += OnListIdle;
			List.ValueChange += OnIndexChange;
			List.ItemTap += OnListItemTapped;
			List.ItemHold += OnListItemHold;

			// Applies the friction stored earlier, including any value set before Init.
			List.Input.Friction = mFriction;

			List.OnItemCountChanged += OnItemCountChanged;

			if (autoMask)
			{
				List.AddMask();
			}

			// Add at same index as container
			DisplayObjectContainer targetParent = container.Parent;
			// The clamp keeps the index within AddChildAt's range of 0..NumChildren; inserting at
			// the container's index places the list directly beneath the container in stacking
			// order.
			int targetIndex = GameMath.Clamp(targetParent.GetChildIndex(container), 0, targetParent.NumChildren);

			if (!GameApplication.Instance.Context.IsOnExecutingThread)
			{
				// Off the executing thread, the insert is sent to the context instead of being
				// done inline.
				GameApplication.Instance.Context.Send(x =>
				{
					targetParent.AddChildAt(List, targetIndex);
				}, null);
			}
			else
			{
				targetParent.AddChildAt(List, targetIndex);
			}

			container.Visible = false;

			IsInit = true;
			return true;
		}
		#endregion

		#region With_IncrementAndStrategy
		/// <summary>
		/// Older overload that lays items out by strategy and increment. Unlike the other Init, it
		/// does not set the list's name, copy the stored friction, or relay item-count changes.
		/// </summary>
		[Obsolete("Use the other Init function instead.")]
		public bool Init(Type itemType, int increment, ListStrategies strategy, bool autoMask = true)
		{
			SwfMovieClip container = GetContainer();
			List?.Parent?.RemoveChild(List);

			container.Visible = true;

			// Init list
			Rectangle dims = new Rectangle(0, 0, container.Width, container.Height);
			List = new UserInterface.CSScrollableList(itemType, new Rectangle(0, 0, dims.Width, dims.Height), strategy, increment);

			// hook up list events
			List.ItemData += OnListItemData;
			List.ItemDisposed += OnListItemDisposed;
			List.ItemSelect += OnListItemSelect;
			List.ItemDeselect += OnListItemDeselect;
			List.Move += OnScrolling;
			List.MoveEnd += OnListIdle;
			List.ValueChange += OnIndexChange;
			List.ItemTap += OnListItemTapped;
			List.ItemHold += OnListItemHold;

			// needed to be kept for CS
			List.X = container.X;
			List.Y = container.Y;

			if (autoMask)
			{
				List.AddMask();
			}

			// Add at same index as container
			DisplayObjectContainer targetParent = container.Parent;
			int targetIndex = GameMath.Clamp(targetParent.GetChildIndex(container), 0, targetParent.NumChildren);

			if (!GameApplication.Instance.Context.IsOnExecutingThread)
			{
				GameApplication.Instance.Context.Send(x =>
				{
					targetParent.AddChildAt(List, targetIndex);
				}, null);
			}
			else
			{
				targetParent.AddChildAt(List, targetIndex);
			}

			container.Visible = false;

			IsInit = true;
			return true;
		}
		#endregion

		public void DisplayList(int index) => List?.DisplayList(index);
		public void Next() => List?.Next();
		public void Previous() => List?.Previous();
		/// <summary>
		/// Posted to the world context, so List and its Value are read when the post runs, not at
		/// call time. Nothing happens if the application, world or context is null.
		/// </summary>
		public void RefreshCurrent()
		{
			GameApplication.Instance?.World?.Context?.Post(x =>
			{
				List?.DisplayList(List.Value);
			}, null);
		}

		public MovieClip GetItemAtDataIndex(int index) => List?.GetItemByDataIndex(index) as MovieClip;
		public int GetItemIndex(DisplayObject item) => List?.GetItemIndex(item) ?? -1;


		#region Masking
		public Sprite GetMask() => List?.GetMask();
		public void AddGradientMask() => List?.AddGradientMask();
		public void SetGradientOpacity(float percentOpacity) => List?.SetGradientOpacity(percentOpacity);

		public void AddGradientMask(params float[] ratios) => List?.AddGradientMask(ratios);
		public void AddMask() => List?.AddMask();
		public void AddMask(DisplayObject mask) => List?.AddMask(mask);
		public void RemoveMask() => List?.RemoveMask();

		/// <summary>
		/// Sets both outer and inner bounds to the new size. With regenerateMask, any existing
		/// mask, gradient included, is replaced by a plain mask. The container is resized to match.
		/// Without a list, nothing changes.
		/// </summary>
		public void Resize(float width, float height, bool regenerateMask = true)
		{
			if (List == null) return;

			List.OuterBounds = List.InnerBounds = new Rectangle(0, 0, width, height);

			if (regenerateMask)
			{
				RemoveMask();
				AddMask();
			}

			var container = GetContainer();
			container.Width = width;
			container.Height = height;
		}

		/// <summary>
		/// Each single-axis resize keeps the list's current outer size on the other axis.
		/// </summary>
		public void ResizeWidth(float width, bool regenerateMask = true) => Resize(width, List?.OuterBounds.Height ?? 1, regenerateMask);
		public void ResizeHeight(float height, bool regenerateMask = true) => Resize(List?.OuterBounds.Width ?? 1, height, regenerateMask);
		#endregion
		
		public Rectangle OuterBounds
		{
			get
			{
				// Asserts that the list exists, then falls back to an empty rectangle.
				LogUtils.Assert(!(List == null || List.OuterBounds == null), "Something went wrong, either the List or the List Settings aren't set.");
				return List?.OuterBounds ?? new Rectangle();
			}
			set
			{
				if (List == null || List.OuterBounds == null)
				{
					LogUtils.Error("Something went wrong, either the List or the List Settings aren't set.");
				}
				else List.OuterBounds = value;
			}
		}

		public Rectangle InnerBounds
		{
			get
			{
				LogUtils.Assert(!(List == null || List.InnerBounds == null), "Something went wrong, either the List or the List Settings aren't set.");
				return List?.InnerBounds  ?? new Rectangle();
			}
			set
			{
				if (List == null || List.InnerBounds == null)
				{
					LogUtils.Error("Something went wrong, either the List or the List Settings aren't set.");
				}
				else List.InnerBounds = value;
			}
		}

		public DisplayObject[] GetDisplayedItems() => List?.GetDisplayedItems() ?? new DisplayObject[0];

		/// <summary>
		/// Alignment bounds of the items currently displayed, measured against List;
		/// Rectangle.Invalid when there is no list.
		/// </summary>
		public Rectangle ContentBounds()
		{
			return List?.GetDisplayedItems()?.GetAlignmentBounds(List) ?? Rectangle.Invalid;
		}

		public bool DebugMode
		{
			get => List?.DebugMode ?? false;
			set
			{
				LogUtils.Assert(List != null, "Unable to set DebugMode, List is null.");
				if (List != null)
				{
					List.DebugMode = value;
				}
			}
		}

		/// <summary>
		/// Shows or hides only the inner list, not this clip; reads false when there is no list.
		/// </summary>
		public bool Visible
		{
			get => List?.Visible ?? false;
			set
			{
				if (List != null)
					List.Visible = value;
			}
		}

		public float Friction
		{
			get => mFriction;
			set
			{
				// Clamped to 0..1, so 1.3 becomes 1. The value is stored even without a list and
				// is applied at the next Init.
				mFriction = GameMath.Clamp01(value);

				LogUtils.Assert(List != null, "Base List is null.");
				if (List == null) return;
				List.Input.Friction = mFriction;
			}
		}
		public bool AutoScroll
		{
			get => List?.AutoScroll ?? false;
			set
			{
				LogUtils.Assert(List != null, "Base List is null.");
				
				if (List != null)
				{
					List.AutoScroll = value;
				}
			}
		}
		public UserInterface.ListScrollingDirection ScrollDirection
		{
			get => List?.ScrollDirection ?? UserInterface.ListScrollingDirection.Forward;
			set
			{
				LogUtils.Assert(List != null, "Base List is null.");

				if (List != null)
				{
					List.ScrollDirection = value;
				}
			}
		}
		public int MoveDistancePx
		{
			get => List?.MoveDistancePx ?? 0;
			set
			{
				LogUtils.Assert(List != null, "Base List is null.");

				if (List != null)
				{
					List.MoveDistancePx = value;
				}
			}
		}
		public int Value
		{
			get => List?.Value ?? 0;
			set
			{
				if (List != null)
				{
					List.Value = value;
				}
			}
		}

		/// <summary>
		/// Exact comparisons against 0 and 1; both read false when there is no list.
		/// </summary>
		public bool AtBeginning => List?.PositionRatio == 0.0f;
		public bool AtEnd => List?.PositionRatio == 1.0f;

		public bool AllowDrag
		{
			// Reads false without a list; in the setter, the null check on AllowDrag only fails
			// when List is null.
			get => List?.AllowDrag == true;
			set
			{
				if (List?.AllowDrag != null)
				{
					List.AllowDrag = value;
				}
			}
		}

		public UserInterface.ListPadding ListPadding
		{
			get => List?.ListPadding ?? new UserInterface.ListPadding();
			set
			{
				if (List?.ListPadding != null)
				{
					List.ListPadding = value;
				}
			}
		}

		public UserInterface.ListItemHAlignment HAlignmentType
		{
			get => List?.HAlignmentType ?? UserInterface.ListItemHAlignment.Left;
			set
			{
				if (List != null)
				{
					List.HAlignmentType = value;
				}
			}
		}

		public UserInterface.ListItemVAlignment VAlignmentType
		{
			get => List?.VAlignmentType ?? UserInterface.ListItemVAlignment.Top;
			set
			{
				if (List != null)
				{
					List.VAlignmentType = value;
				}
			}
		}

		#region Private Methods
		/// <summary>
		/// Falls back to this clip when there is no "mc_container" child; Init then puts the list
		/// beside this clip in its parent and hides this clip.
		/// </summary>
		private SwfMovieClip GetContainer()
		{
			SwfMovieClip container = this.GetChildByName<SwfMovieClip>("mc_container");

			if (container == null)
			{
				container = this;
			}
			return container;
		}

		private void OnListItemData(object sender, ListViewItemEventArgs e)
		{
			// A negative index is asserted and dropped, not relayed.
			LogUtils.Assert(e.ItemIndex >= 0, "Something in the ListView went wrong. Bad itemcount sent.");

			if (e.ItemIndex >= 0)
			{
				OnItemSet?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
			}
		}

		private void OnListItemDisposed(object sender, ListViewItemEventArgs e)
		{
			OnItemRemoved?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
		}

		private void OnListItemSelect(object sender, ListViewItemEventArgs e)
		{
			OnItemSelected?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
		}

		private void OnListItemDeselect(object sender, ListViewItemEventArgs e)
		{
			OnItemDeselected?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
		}

		private void OnIndexChange(object sender, ValueChangeEventArgs e)
		{
			OnIndexChanged?.Invoke((int)e.PreviousValue, (int)e.NewValue);
		}

		private void OnSelectedItemChange(object sender, System.EventArgs e)
		{
			OnSelectedItemChanged?.Invoke();
		}

		private void OnListItemTapped(object sender, ListViewItemEventArgs e)
		{
			OnItemTapped?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
		}

		private void OnListItemHold(object sender, ListViewItemEventArgs e)
		{
			OnItemHold?.Invoke(e.DisplayItem as MovieClip, e.ItemIndex);
		}

		private void OnItemCountChanged(object sender, EventArgs e)
		{
			OnDataLengthChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Each Move sets IsScrolling and sends a fresh CSScrollEventArgs built from List;
		/// OnListIdle clears the flag on MoveEnd.
		/// </summary>
		private void OnScrolling(object sender, MoveEventArgs e)
		{
			IsScrolling = true;
			OnScroll?.Invoke(new UserInterface.CSScrollEventArgs(List));
		}

		private void OnListIdle(object sender, MoveEventArgs e)
		{
			IsScrolling = false;
			OnIdle?.Invoke();
		}

		/// <summary>
		/// Lets callers raise OnItemTapped as if the list had reported a tap.
		/// </summary>
		public void ForceListItemTapped(object sender, ListViewItemEventArgs e) => OnListItemTapped(sender, e);
		#endregion
	}
}
