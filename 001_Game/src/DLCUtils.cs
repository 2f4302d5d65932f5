/*
 * Helpers for DLC code: logging failed Manhattan results, and normalizing paths to forward slashes
 * without trailing slashes.
 */
using System;
using Common;

namespace Game
{
    public static class DLCUtils
    {
        public static void LogIfError(Manhattan.Result result)
        {
            if (result.IsFailed)
            {
                LogUtils.Error($"Encountered a manhattan error from source {result.Source}: {result.Code}, {result.Description}");
            }
        }

        public static string NormalizePath(string path)
        {
            // "a\\b\\" becomes "a/b". Every trailing slash is trimmed, so "/" becomes an empty
            // string.
            return path.Replace('\\', '/').TrimEnd('/');
        }
    }
}
