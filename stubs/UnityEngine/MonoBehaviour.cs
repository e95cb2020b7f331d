// Stands in for Unity's MonoBehaviour: a script component on a GameObject.
namespace UnityEngine
{
    public class MonoBehaviour : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }
}
