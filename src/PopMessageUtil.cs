using UnityEngine;

/// <summary>Short messages that pop up and fade.</summary>
public static class PopMessageUtil
{
    public static string LastMessage;

    public static void showPopMessage(string text, int type)
    {
        LastMessage = text;
        Debug.Log("PopMessage: " + text);
    }
}
