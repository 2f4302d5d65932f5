/*
 * Gives the calling method's name by skipping the getter's own stack frame.
 */
using System.Diagnostics;

namespace Common
{
    public static class MethodUtils
    {
        public static string CurrentMethodName => new StackTrace(1).GetFrame(0).GetMethod().Name;
    }

}
