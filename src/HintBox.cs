/*
 * Holds the hint's text and visibility as static state for other code to read; Show also logs the
 * text, and Hide leaves Text unchanged.
 */
using UnityEngine;

/// <summary>The waiting hint over the screen.</summary>
public static class HintBox
{
    public static string Text;
    public static bool IsShown;

    public static void Show(string text)
    {
        Text = text;
        IsShown = true;
        Debug.Log("HintBox: " + text);
    }

    public static void Hide()
    {
        IsShown = false;
    }
}
