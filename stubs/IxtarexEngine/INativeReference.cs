// Stand-in for the engine's Ixtarex.Engine.INativeReference: a managed object wrapping a native record.
using System;

namespace Ixtarex.Engine
{
	public interface INativeReference
	{
		IntPtr Self { get; }
	}
}
