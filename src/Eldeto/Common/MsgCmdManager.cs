/*
 * Holds packets with a due time measured on a private stopwatch and, each time Pump is called,
 * sends every packet whose time has come through the shared SyComPacker connection.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Eldeto.Common
{
    /// <summary>Sends each queued message once its delay has passed, when pumped.</summary>
    public class MsgCmdManager
    {
        public static readonly MsgCmdManager Singleton = new MsgCmdManager();

        private class Cmd
        {
            public BasePacker Msg;
            public long DueMs;
        }

        private readonly List<Cmd> m_cmds = new List<Cmd>();
        private readonly Stopwatch m_clock = Stopwatch.StartNew();

        public bool isRunning { get { return m_cmds.Count > 0; } }

        public void Add(BasePacker msg, int delayMs)
        {
            // The due time is now plus the delay, so a zero or negative delay makes the packet due
            // at the next Pump.
            m_cmds.Add(new Cmd { Msg = msg, DueMs = m_clock.ElapsedMilliseconds + delayMs });
        }

        /// <summary>Drops every message still waiting.</summary>
        public void Stop()
        {
            m_cmds.Clear();
        }

        public void Pump()
        {
            long now = m_clock.ElapsedMilliseconds;
            // FindAll takes a snapshot of the due items, so removing them from m_cmds inside the
            // loop is allowed; they go out in the order they were added, and one whose send fails
            // is already removed and is not retried.
            foreach (Cmd cmd in m_cmds.FindAll(c => c.DueMs <= now))
            {
                m_cmds.Remove(cmd);
                SyComPacker.Singleton.SendMsg(cmd.Msg);
            }
        }
    }
}
