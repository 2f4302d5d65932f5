/*
 * Lets callers read the native pointer behind a managed wrapper.
 */
using System;

namespace LorsaRa
{
    public interface INativeReference
    {
        IntPtr Self { get; }
    }
}
