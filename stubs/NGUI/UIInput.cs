// Stands in for NGUI's UIInput: the typed value and how it is shown.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
    }

    public string value = string.Empty;
    public InputType inputType = InputType.Standard;
}
