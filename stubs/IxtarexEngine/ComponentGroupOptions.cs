// Stand-in for the engine's Ixtarex.Engine.ComponentGroupOptions: how a group of components is gathered.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum ComponentGroupOptions
	{
		None = 0,
	}
}
