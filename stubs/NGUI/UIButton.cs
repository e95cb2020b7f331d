// Stands in for NGUI's UIButton: whether it can be pressed.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
