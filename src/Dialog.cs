using UnityEngine;

/// <summary>Shows the one dialog, making its "Dialog" object the first time.</summary>
public static class Dialog
{
    public static void Show(string text, DialogXlch.ClickDelegate callback = null, bool oneButton = false, bool topMost = false)
    {
        DialogXlch dialog = DialogXlch.Instance ?? new GameObject("Dialog").AddComponent<DialogXlch>();
        dialog.Text = text;
        dialog.Callback = callback;
        dialog.OneButton = oneButton;
        dialog.TopMost = topMost;
        dialog.gameObject.SetActive(true);
        Debug.Log("Dialog: " + text);
    }

    /// <summary>Shows a task's result in place of the waiting text.</summary>
    public static void showResult(string text, DialogXlch.ClickDelegate callback, bool oneButton)
    {
        Show(text, callback, oneButton);
    }
}
