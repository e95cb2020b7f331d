// Stands in for NGUI's UIPanel: a container shown or hidden through its GameObject.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
