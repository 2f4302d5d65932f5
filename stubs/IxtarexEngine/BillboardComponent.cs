// Stand-in for the engine's Ixtarex.Engine.BillboardComponent: a billboard.
using System;

namespace Ixtarex.Engine
{
	public class BillboardComponent : Component
	{
	}
}
