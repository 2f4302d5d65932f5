/*
 * Lets any wrapper expose the native pointer it holds as Self.
 */
using System;

namespace reactor {
    public interface INativeReference {
        IntPtr Self { get; }
    }
}
