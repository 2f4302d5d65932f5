using System.Diagnostics;
using System.Text;
using Ixtarex;

namespace Common
{
    public static class LogUtils
    {
        private static bool BreakOnError
        {
#if GLOFT_DEBUG
            get => true;
#else
            get => false;
#endif
        }

        private static bool BreakInEditor
        {
#if GLOFT_DEBUG
            get => true;
#else
            get => false;
#endif
        }

        private static void GetStackInfo(out string fileName, out string methodName, out int line)
        {
            var stackTrace = new StackTrace(true);
            var stackFrame = stackTrace.GetFrame(2);
            fileName = stackFrame.GetFileName();
            methodName = stackFrame.GetMethod().Name;
            line = stackFrame.GetFileLineNumber();
        }

        public static void Assert(bool condition, string message = "")
        {
            if (!condition)
            {
                GetStackInfo(out var fileName, out var methodName, out var line);
                Log.Error(GetDebugMessage(message), file: fileName, func: methodName, line: line);

                OnError();
            }
        }
        
        public static void Info(string message)
        {
            GetStackInfo(out var fileName, out var methodName, out var line);
            Log.Info(message, file: fileName, func: methodName, line: line);
        }

        public static void Warning(string message)
        {
            GetStackInfo(out var fileName, out var methodName, out var line);
            Log.Warning(message, file: fileName, func: methodName, line: line);
        }

        public static void Error(string message)
        {
            GetStackInfo(out var fileName, out var methodName, out var line);
            Log.Error(GetDebugMessage(message), file: fileName, func: methodName, line: line);

            OnError();
        }

        public static void Fatal(string message)
        {
            GetStackInfo(out var fileName, out var methodName, out var line);
            if (fileName != null)
            {
                Log.Fatal(GetDebugMessage(message), file: fileName, func: methodName, line: line);
            }
            else
            {
                Log.Fatal(GetDebugMessage(message));
            }
            
            OnError();
        }

        private static void OnError()
        {
            if (Debugger.IsAttached && BreakOnError && (!Ixtarex.Engine.MainLoop.IsEditor || BreakInEditor))
            {
                Debugger.Break();
            }
        }

        private static string GetDebugMessage(string message)
        {
            var builder = new StringBuilder();
            if (message.Length <= 0)
            {
                builder.Append("Expand to see details.\n");
            }
            else
            {
                builder.Append(message).Append("\n");
            }
            builder.Append("----------------\n");

            var stackTrace = new StackTrace(true);
            for (var i = 2; i < stackTrace.FrameCount; i++)
            {
                var stackFrame = stackTrace.GetFrame(i);
                builder.Append(stackFrame.GetFileName()).Append(" ").Append(stackFrame.GetMethod().Name).Append(" @").Append(stackFrame.GetFileLineNumber()).Append("\n");
            }
            return builder.ToString();
        }
    }

}
