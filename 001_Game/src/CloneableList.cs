/*
 * A List<T> whose Clone builds a new list of the same capacity and adds each element's own Clone
 * result, so the copy is only as deep as each element's Clone makes it.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Deep copy all data.
    /// </summary>
    public class CloneableList<T> : List<T>, ICloneable where T : ICloneable
    {
        public CloneableList()
            : base()
        {
        }

        public CloneableList(int capacity)
            : base(capacity)
        {
        }

        public CloneableList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public object Clone()
        {
            CloneableList<T> new_list = new CloneableList<T>(this.Capacity);
            foreach (T data in this)
            {
                // The cast requires each element's Clone to return a T; any other type throws
                // InvalidCastException here.
                new_list.Add((T)data.Clone());
            }

            return new_list;
        }
    }
}
