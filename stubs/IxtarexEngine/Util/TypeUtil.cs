// Stand-in for the engine's Ixtarex.Util.TypeUtil: a type by name, among the game's assemblies.
using System;
using Ixtarex.Engine;

namespace Ixtarex.Util
{
	public static class TypeUtil
	{
		public static Type GetType(string typeName) => Type.GetType(typeName) ?? ComponentAssemblies.FindType(typeName);
	}
}
