// Stand-in for the members the engine's aspect weaver adds to Ixtarex.Engine.Component (a part of the partial class):
// the root of the fast-access token chain. Component maps no member of its own, so a key that reaches it is unknown.
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	public abstract partial class Component
	{
		/// <summary>The token of a member key: none here, so only the level bits.</summary>
		protected internal static int aca(FastTokenKey fastTokenKey, int level) => level << 24;

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value) => throw new FastAccessException(token);

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level) => throw new FastAccessException(token);
	}
}
