/*
 * Names the native library that the DllImport declarations load.
 */
namespace LorsaRa
{
    public static class Native
    {
        public const string DllName = "nativeengine.dll";
    }
}
