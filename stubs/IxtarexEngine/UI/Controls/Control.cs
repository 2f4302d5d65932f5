// Stand-in for the engine's Ixtarex.Engine.UI.Controls.Control: the base of the engine's UI controls, a
// MovieClip that runs Init once it is built.
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;

namespace Ixtarex.Engine.UI.Controls
{
	public class Control : MovieClip
	{
		public Control()
		{
			Init();
		}

		HorizontalAnchor hAnchor;
		VerticalAnchor vAnchor;

		/// <summary>Where the control keeps itself across its parent's visible area.</summary>
		public HorizontalAnchor HAnchor
		{
			get { return hAnchor; }
			set { hAnchor = value; this.Anchor(value); }
		}

		public VerticalAnchor VAnchor
		{
			get { return vAnchor; }
			set { vAnchor = value; this.Anchor(value); }
		}

		/// <summary>The area, in the control's own space, that its anchors place.</summary>
		public Ixtarex.Engine.UI.Flash.Geom.Rectangle AnchorBounds { get; set; }

		/// <summary>Places the control again by its anchors.</summary>
		public void UpdateLayout()
		{
			AnchorExtensions.Apply(this);
		}

		/// <summary>Sets the control up; runs at the end of the base constructor.</summary>
		protected virtual void Init()
		{
		}
	}
}
