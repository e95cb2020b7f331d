// Stands in for Unity's Transform: only the local position.
namespace UnityEngine
{
    public class Transform
    {
        public Vector3 localPosition;
    }
}
