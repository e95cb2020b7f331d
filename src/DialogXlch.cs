using UnityEngine;

/// <summary>The dialog on the "Dialog" object: its text, buttons and the callback they answer.</summary>
public class DialogXlch : MonoBehaviour
{
    public delegate void ClickDelegate(bool isOK);

    /// <summary>The dialog now made, or null before the first one.</summary>
    public static DialogXlch Instance;

    public string Text;
    public ClickDelegate Callback;
    /// <summary>Only the OK button shows.</summary>
    public bool OneButton;
    /// <summary>Stays above the other screens.</summary>
    public bool TopMost;

    void Awake()
    {
        Instance = this;
    }

    public static void CloseDialog()
    {
        if (Instance != null)
        {
            Instance.gameObject.SetActive(false);
        }
    }

    /// <summary>The OK button: closes the dialog, then answers true.</summary>
    public void ClickOK()
    {
        Click(true);
    }

    /// <summary>The Cancel button: closes the dialog, then answers false.</summary>
    public void ClickCancel()
    {
        Click(false);
    }

    private void Click(bool isOK)
    {
        // Closed first, as the callback may open the next dialog.
        ClickDelegate callback = Callback;
        CloseDialog();
        if (callback != null)
        {
            callback(isOK);
        }
    }
}
