/*
 * Prefixes each message with the local time to the millisecond and sends it to Unity's normal or
 * error log.
 */
using System;

namespace JYFramework.Helper
{
    /// <summary>Time-stamped log lines; formats only when arguments are given.</summary>
    public static class Debugger
    {
        public static void LogTime(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Stamp(format, args));
        }

        public static void LogTimeErr(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Stamp(format, args));
        }

        private static string Stamp(string format, object[] args)
        {
            // With no arguments, format is used literally, so its braces need no escaping;
            // LogTime("{0} left", 3) at 14:03:07.250 logs "14:03:07.250 3 left".
            return DateTime.Now.ToString("HH:mm:ss.fff ") + (args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
