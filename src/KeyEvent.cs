using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Key handlers the screens register; the host reports key presses through Press.</summary>
public static class KeyEvent
{
    /// <summary>A handler that answers a key while its object is active; true means handled.</summary>
    public class ObjectKeyEvent
    {
        public readonly GameObject Target;
        public readonly KeyCode Key;
        public readonly Func<bool> Handler;

        public ObjectKeyEvent(GameObject target, KeyCode key, Func<bool> handler)
        {
            Target = target;
            Key = key;
            Handler = handler;
        }
    }

    private static readonly List<ObjectKeyEvent> events = new List<ObjectKeyEvent>();

    public static void Regist(ObjectKeyEvent e)
    {
        events.Add(e);
    }

    /// <summary>Runs the handlers for key, newest first, until one handles it.</summary>
    public static bool Press(KeyCode key)
    {
        for (int i = events.Count - 1; i >= 0; i--)
        {
            ObjectKeyEvent e = events[i];
            if (e.Key == key && e.Target.activeSelf && e.Handler())
            {
                return true;
            }
        }
        return false;
    }
}
