/*
 * Gives wrapper types a uniform way to expose their raw native pointer.
 */
using System;

namespace Manhattan
{
    interface INativeReference
    {
        IntPtr Self { get; }
    }
}
