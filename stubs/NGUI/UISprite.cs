// Stands in for NGUI's UISprite: the sprite's name and width; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public int width;

    public void MakePixelPerfect()
    {
    }
}
