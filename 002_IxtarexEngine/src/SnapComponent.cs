/*
 * Editor-only component holding a snap point type and a radius, defaulting to Both and 2; the
 * IntPtr constructor ignores its argument.
 */
using System;

namespace Ixtarex.Engine
{
	[Component("Editor/Snap", false)][EditorOnly]
	public class SnapComponent : Component
	{
		public SnapComponent()
		{
			PointType = SnapPointType.Both;
			Radius = 2;
		}
		
		public SnapComponent(IntPtr unused) : this()
		{
		}

		public SnapPointType PointType { get; set; }
		[global::Ixtarex.Util.Radius]
		public float Radius { get; set; }
	}
}
