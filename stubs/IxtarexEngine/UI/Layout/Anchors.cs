// Stand-in for the engine's anchoring of Ixtarex.Engine.UI.Layout: an anchored object keeps a side, the
// centre or the whole extent of its parent's visible area, with an offset in pixels. The anchor is
// applied at once when the object has a parent, and again whenever it is added to a stage.
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	public enum HorizontalAnchor
	{
		NONE,
		LEFT,
		CENTER,
		RIGHT,
		STRETCH,
		None = NONE,
		Left = LEFT,
		Center = CENTER,
		Middle = CENTER,
		MIDDLE = CENTER,
		Right = RIGHT,
		Stretch = STRETCH,
	}

	public enum VerticalAnchor
	{
		NONE,
		TOP,
		MIDDLE,
		BOTTOM,
		STRETCH,
		None = NONE,
		Top = TOP,
		Middle = MIDDLE,
		CENTER = MIDDLE,
		Center = MIDDLE,
		Bottom = BOTTOM,
		Stretch = STRETCH,
	}

	public static class AnchorExtensions
	{
		class AnchorState
		{
			public HorizontalAnchor Horizontal;
			public float HorizontalOffset;
			public VerticalAnchor Vertical;
			public float VerticalOffset;
			public bool Hooked;
		}

		static readonly ConditionalWeakTable<DisplayObject, AnchorState> states = new ConditionalWeakTable<DisplayObject, AnchorState>();

		public static void Anchor(this DisplayObject obj, HorizontalAnchor anchor, float offset = 0)
		{
			AnchorState state = Hook(obj);
			state.Horizontal = anchor;
			state.HorizontalOffset = offset;
			Apply(obj);
		}

		public static void Anchor(this DisplayObject obj, VerticalAnchor anchor, float offset = 0)
		{
			AnchorState state = Hook(obj);
			state.Vertical = anchor;
			state.VerticalOffset = offset;
			Apply(obj);
		}

		static AnchorState Hook(DisplayObject obj)
		{
			AnchorState state = states.GetValue(obj, o => new AnchorState());
			if (!state.Hooked)
			{
				state.Hooked = true;
				obj.AddedToStage += (sender, e) => Apply(obj);
			}
			return state;
		}

		/// <summary>Places obj by its anchors inside its parent's visible area.</summary>
		public static void Apply(DisplayObject obj)
		{
			AnchorState state;
			if (obj.Parent == null || !states.TryGetValue(obj, out state))
				return;
			Rectangle area = obj.Parent.Stage != null ? obj.Parent.LocalViewport : obj.Parent.LocalBounds;
			switch (state.Horizontal)
			{
				case HorizontalAnchor.LEFT: obj.X = area.X + state.HorizontalOffset; break;
				case HorizontalAnchor.CENTER: obj.X = area.X + (area.Width - obj.Width) / 2 + state.HorizontalOffset; break;
				case HorizontalAnchor.RIGHT: obj.X = area.Right - obj.Width - state.HorizontalOffset; break;
				case HorizontalAnchor.STRETCH: obj.X = area.X + state.HorizontalOffset; obj.Width = area.Width - 2 * state.HorizontalOffset; break;
			}
			switch (state.Vertical)
			{
				case VerticalAnchor.TOP: obj.Y = area.Y + state.VerticalOffset; break;
				case VerticalAnchor.MIDDLE: obj.Y = area.Y + (area.Height - obj.Height) / 2 + state.VerticalOffset; break;
				case VerticalAnchor.BOTTOM: obj.Y = area.Bottom - obj.Height - state.VerticalOffset; break;
				case VerticalAnchor.STRETCH: obj.Y = area.Y + state.VerticalOffset; obj.Height = area.Height - 2 * state.VerticalOffset; break;
			}
		}
	}
}
