// Stands in for the analytics SDK: events are only logged, the last one kept.
using UnityEngine;

public static class StatisticsUtil
{
    public static string LastEvent;

    public static void addErrorEvent(string eventId, string label)
    {
        LastEvent = eventId + ": " + label;
        Debug.Log("event " + LastEvent);
    }

    public static void addErrorCodeEvent(string eventId, string code)
    {
        LastEvent = eventId + ": " + code;
        Debug.Log("event " + LastEvent);
    }
}
