/*
 * Holds the native library name shared by every DllImport in these wrappers.
 */
namespace reactor
{
    public static class Native
    {
        public const string DllName = "nativeengine.dll";
    }
}
