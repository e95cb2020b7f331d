// Stands in for Unity's KeyCode: only the keys the game uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
