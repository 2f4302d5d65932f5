namespace Ixtarex.Engine
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;

	/// <summary>
	/// An editor only component which is used to group sprites and meshes into one draw call whenever possible so
	/// that those objects don't individually cause individual draw calls to the GPU. This is a performance optimization. 
	/// </summary>
	/// <remarks>
	/// Place this component in a scene as a child to groups of sprites and meshes used on the screen at the same time
	/// so that they may be grouped into one draw call for performance.
	/// </remarks>
	[Component("Graphics/Batching/Tag Static Batching", false), KeepInHeadlessMode(false), EditorOnly]
	public class TagStaticBatchingComponent : TagComponent, IFastAccess
	{
		/// <summary>
		/// Stays empty; this class declares no members of its own, so every lookup falls through to
		/// TagComponent.bci.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 has no members here, so a write at that level is ignored rather than
			// rejected.
			if (level != 0) base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			else
			{
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}

			// Level 0 has no members, so every token at this level throws.
			switch (token)
			{
				default:
					throw new FastAccessException(token);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aqp(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(0)
				{
				};
			}

			int token;
			if (__FastAccessMap.TryGetValue(fastTokenKey, out token)) token |= level << 24;
			else token = TagComponent.bci(fastTokenKey, level + 1);
			return token;
		}
	}
}
