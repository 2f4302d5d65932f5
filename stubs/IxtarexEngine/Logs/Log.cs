// Stand-in for the engine's log (Ixtarex.Log, Ixtarex.Logs): messages go to the console's error stream.
using System;

namespace Ixtarex.Logs
{
	public enum LogLevel { Debug, Info, Warning, Error, Fatal }
}

namespace Ixtarex
{
	using Ixtarex.Logs;

	public static class Log
	{
		public static bool Write(LogLevel level, bool condition, string message, string category, object data, Exception exception, string file, string member, int line)
		{
			if (condition)
				Console.Error.WriteLine($"[{level}]{(category != null ? " [" + category + "]" : "")} {message}{(exception != null ? " " + exception.Message : "")} ({member} {System.IO.Path.GetFileName(file)}:{line})");
			return condition;
		}

		public static bool ErrorWhen(bool condition, string message, string category, object data, Exception exception, string file, string member, int line)
			=> Write(LogLevel.Error, condition, message, category, data, exception, file, member, line);
		public static bool WarningWhen(bool condition, string message, string category, object data, Exception exception, string file, string member, int line)
			=> Write(LogLevel.Warning, condition, message, category, data, exception, file, member, line);
		public static bool DebugWhen(bool condition, string message, string category, object data, Exception exception, string file, string member, int line)
			=> Write(LogLevel.Debug, condition, message, category, data, exception, file, member, line);
		public static bool InfoWhen(bool condition, string message, string category, object data, Exception exception, string file, string member, int line)
			=> Write(LogLevel.Info, condition, message, category, data, exception, file, member, line);

		public static void Fatal(string message, string file = "", string func = "", int line = 0) => Write(LogLevel.Fatal, true, message, null, null, null, file, func, line);
		public static void Error(string message, string file = "", string func = "", int line = 0) => Write(LogLevel.Error, true, message, null, null, null, file, func, line);
		public static void Warning(string message, string file = "", string func = "", int line = 0) => Write(LogLevel.Warning, true, message, null, null, null, file, func, line);
		public static void Info(string message, string file = "", string func = "", int line = 0) => Write(LogLevel.Info, true, message, null, null, null, file, func, line);
	}
}
