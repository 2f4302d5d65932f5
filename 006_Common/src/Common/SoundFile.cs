/*
 * Holds a sound label, which the Sound attribute marks for the engine's sound handling.
 */
using Ixtarex.Util;

namespace Common {
    public sealed class SoundFile {
        [Sound]
        public string Label { get; set; } = string.Empty;
    }
}
