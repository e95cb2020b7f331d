/*
 * One-shot timers timed by a stopwatch: Wait adds one due seconds from now, KillByFlag drops every
 * timer with that flag, and Update, called each frame, removes and runs those now due.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JYFramework.Helper
{
    /// <summary>One-shot timers on real elapsed time, run when the frame calls Update.</summary>
    public static class HelperTimer
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly List<TimerHandle> timers = new List<TimerHandle>();

        public static TimerHandle Wait(float seconds, Action action, string flag)
        {
            // For example, at 2.5 s elapsed, waiting 1.5 gives a due time of 4.0.
            TimerHandle handle = new TimerHandle(clock.Elapsed.TotalSeconds + seconds, action, flag);
            timers.Add(handle);
            return handle;
        }

        public static void KillByFlag(string flag)
        {
            timers.RemoveAll(t => t.Flag == flag);
        }

        public static void Update()
        {
            double now = clock.Elapsed.TotalSeconds;
            // Loops over a copy so actions may add or kill timers; a timer added here waits for
            // the next Update.
            foreach (TimerHandle t in timers.ToArray())
            {
                // Remove fails when an earlier action killed this timer.
                if (t.DueTime <= now && timers.Remove(t))
                {
                    t.Action();
                }
            }
        }
    }
}
