/*
 * Formats each log line as the module's name, a colon and the message, optionally preceded by the
 * local time to the millisecond, and writes it to Unity's log as a plain entry or an error entry.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>A module's logger: format and arguments, prefixed with the module's name.</summary>
    public class ModuleLogger
    {
        private readonly string m_name;

        public ModuleLogger(string name)
        {
            m_name = name;
        }

        private string Text(string format, object[] args)
        {
            // With no arguments the format is used unformatted, so braces in it need no escaping;
            // with arguments, string.Format throws FormatException on a bad format string.
            return m_name + ": " + (args.Length == 0 ? format : string.Format(format, args));
        }

        public void Log(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Text(format, args));
        }

        public void LogTime(string format, params object[] args)
        {
            UnityEngine.Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff ") + Text(format, args));
        }

        public void LogTimeErr(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(DateTime.Now.ToString("HH:mm:ss.fff ") + Text(format, args));
        }
    }
}
