/*
 * Tagging for GameObject hierarchies: a TagComponent marks an object, and its Ignore flag can
 * cancel the mark. The extension methods walk the hierarchy depth-first, yielding each parent
 * before its children, and pass each object's tagged state down as the default for its children.
 * The fast-access members resolve a member key to an integer token, then route reads and writes by
 * that token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    #region Tag Component

    [KeepInHeadlessMode(true)]
    public abstract class TagComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        public bool Ignore { get; protected set; }
		#region __SYSTEM_CODE_ONLY__
		#region Fast Access Integer Map 

		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = null;
		/// <summary>
		/// The map is built on first call. On a hit the token is ORed with the level shifted left
		/// by 24, so token 1 found at level 2 gives 1 | 33554432 = 33554433.
		/// </summary>
		protected static int bci( Ixtarex.Aspects.FastTokenKey fastTokenKey, int level )
		{
			if( __FastAccessMap == null )
			{
				lock(typeof(TagComponent))
				{
				// This second check inside the lock stops a thread that waited on the lock from
				// rebuilding a map that another thread has just assigned.
				if( __FastAccessMap == null )
				{
					__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(1)
					{
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.TagComponent", "Ignore"), 1},
					};
				}
				}
			}

			int result;

			if( !__FastAccessMap.TryGetValue( fastTokenKey, out result ) )
			{
				// Keys this class does not own go to Component.aca with level + 1, so the returned
				// token records how many steps up the hierarchy it was resolved.
				return Component.aca( fastTokenKey, level + 1 );
			}

			result = result | ( level << 24 );

			return result;
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
			// A nonzero level means the token belongs to an ancestor, so it is passed to the base
			// with one level removed until it reaches level 0.
			if( level != 0 )
			{
				base.__n93c51a8a61f0a7dde6eca4fe( token, level - 1, value );
				return;
			}

			switch( token )
			{
				case 1:
					this.Ignore = (System.Boolean)value;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException( token);
			}
		}

		object Ixtarex.Aspects.IFastAccess.GetFastValue( int token, int level )
		{
			if( level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1( token, level - 1);
			}

			switch( token )
			{
				case 1:
					return this.Ignore;
				default:
					throw new Ixtarex.Aspects.FastAccessException( token);
			}
		}

		#endregion
		#endregion
    }

    #endregion

    #region Tag Helper Extension

    public static class GameObjectTagExtension
    {
        /// <summary>
        /// Utility method which iterate over the hierarchy of GameObject and recursively 
        /// select GO with a specified Tag Component (or the GO inherit a Tag from his parents)
        /// Where the Tag is IsEnabled or not.
        /// Return a list of GameObject
        /// </summary>
        public static IEnumerable<GameObject> EnumerateTaggedGameObjects<T>(this GameObject gameObject, bool defaultTagged = false) where T: TagComponent
        {
            // A disabled or editor-only object ends the walk, so none of its descendants are
            // visited, even tagged ones.
            if (gameObject.Enabled && !gameObject.EditorOnly)
            {
                bool tagged = defaultTagged;
                var tag = gameObject.GetComponent<T>();
                if (tag != null)
                {
                    // An object's own tag overrides what it inherits. Ignore set to true untags
                    // the object even under a tagged parent.
                    tagged = !tag.Ignore;
                }

                if (tagged)
                    yield return gameObject;

                // Children inherit this object's result. For example, under a tagged root, an
                // untagged child is yielded, a child with Ignore set is not, and that child's own
                // children then default to untagged.
                foreach (var child in gameObject.Children.SelectMany(g => g.EnumerateTaggedGameObjects<T>(tagged)))
                    yield return child;
            }
        }
        public static IEnumerable<GameObject> EnumerateTaggedGameObjectsWithoutEnableCheck<T>(this GameObject gameObject, bool defaultTagged = false) where T : TagComponent
        {
            // Only editor-only objects are skipped here, so disabled objects and their subtrees
            // are still visited.
            if (!gameObject.EditorOnly)
            {
                bool tagged = defaultTagged;
                var tag = gameObject.GetComponent<T>();
                if (tag != null)
                {
                    tagged = !tag.Ignore;
                }

                if (tagged)
                    yield return gameObject;

                foreach (var child in gameObject.Children.SelectMany(g => g.EnumerateTaggedGameObjectsWithoutEnableCheck<T>(tagged)))
                    yield return child;
            }
        }

        /// <summary>
        /// Utility method which iterate over the hierarchy of GameObject and recursively 
        /// select GO with a specified Tag Component (or the GO inherit a Tag from his parents)
        /// Where the Tag is IsEnabled or not.
        /// Return a list of GameObject
        /// </summary>
        public static IEnumerable<GameObject> EnumerateTaggedGameObjects<T, U>(this GameObject gameObject, bool defaultTagged = false)
            where T : TagComponent
            where U : TagComponent
        {
            if (gameObject.Enabled && !gameObject.EditorOnly)
            {
                bool tagged = defaultTagged;
                var tag = gameObject.GetComponent<T>();
                var tag2 = gameObject.GetComponent<U>();
                if (tag != null || tag2 != null)
                {
                    // Either tag can mark the object, and an absent tag counts as the inherited
                    // default. For example, T with Ignore set, U absent and a default of true
                    // gives false || true = true.
                    tagged = (tag != null ? !tag.Ignore : defaultTagged) || (tag2 != null ? !tag2.Ignore : defaultTagged);
                }

                if (tagged)
                    yield return gameObject;

                foreach (var child in gameObject.Children.SelectMany(g => g.EnumerateTaggedGameObjects<T, U>(tagged)))
                    yield return child;
            }
		}
    }

    #endregion
} // Ixtarex.Engine
