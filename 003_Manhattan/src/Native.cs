/*
 * Keeps the native library file name in one shared constant.
 */
namespace Manhattan
{
    static class Native
    {
        public const string DllName = "nativeengine.dll";
    }
}
