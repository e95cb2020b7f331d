using System;

namespace JYFramework.Helper
{
    /// <summary>A waiting timer: when it is due, what it runs and the flag that kills it.</summary>
    public class TimerHandle
    {
        public readonly double DueTime;
        public readonly Action Action;
        public readonly string Flag;

        public TimerHandle(double dueTime, Action action, string flag)
        {
            DueTime = dueTime;
            Action = action;
            Flag = flag;
        }
    }
}
