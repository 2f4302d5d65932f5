/*
 * Blittable mirrors of native Collada database records whose string accessors convert native
 * pointers on every read, plus an equality comparer that matches nodes by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Sequential layout with Ansi strings must match the native record's field order; reordering
    /// fields would misread memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ColladaDatabaseNode
    {
        public IntPtr Node;
        private IntPtr uid;
        private IntPtr name;
        public SceneNodeType Type;

        /// <summary>
        /// Each read converts and interns the native string; a zero pointer gives null, not an
        /// empty string.
        /// </summary>
        public string UID { get { return uid != IntPtr.Zero ? (MoreReflection.Intern(uid.NativeStringToString())) : null; } }
        public string Name { get { return name != IntPtr.Zero ? MoreReflection.Intern(name.NativeStringToString()) : null; } }
        /// <summary>
        /// Children are fetched from the native database again on each read.
        /// </summary>
        public IEnumerable<ColladaDatabaseNode> Children { get { return ColladaDatabase.GetNodeChildren(Node); } }
    }

    /// <summary>
    /// Nodes with equal names count as equal whatever their UIDs or types; two unnamed nodes are
    /// equal and hash to 0.
    /// </summary>
    class ColladaDatabaseNodeNameComparer : IEqualityComparer<ColladaDatabaseNode>
    {
        public bool Equals(ColladaDatabaseNode x, ColladaDatabaseNode y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(ColladaDatabaseNode obj)
        {
            return obj.Name?.GetHashCode() ?? 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct SceneNodeUID
    {
        public IntPtr SceneNode;
        private IntPtr colladaUID;
        public string ColladaUID { get { return colladaUID != IntPtr.Zero ? colladaUID.NativeStringToString() : null; } }
    }
}
