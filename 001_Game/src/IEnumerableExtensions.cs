/*
 * Extension helpers over sequences: gathering one component type from game objects, counting by
 * full enumeration, and running an action on each item.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    public static class IEnumerableExtensions
    {
        public static List<T> ToComponentList<T>(this IEnumerable<GameObject> data) where T : Ixtarex.Engine.Component
        {
            List<T> components = new List<T>();

            foreach (GameObject go in data)
            {
                T comp = go.GetComponent<T>();
                // Objects without a T component are skipped, so the list can be shorter than the
                // input.
                if (comp != null)
                {
                    components.Add(comp);
                }
            }

            return components;
        }

        public static int GetCount<T>(this IEnumerable<T> data)
        {
            int count = 0;
            foreach (var item in data)
                count++;
            return count;
        }

        /// <summary>
        /// For List&lt;T&gt; receivers, C# picks List&lt;T&gt;.ForEach over this extension, because
        /// instance methods win over extension methods.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> data, Action<T> process)
        {
            foreach (var item in data)
                process(item);
        }
    }
}
