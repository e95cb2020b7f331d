// Stands in for Unity's UnityEngine.Object: the base of scene objects and DontDestroyOnLoad.
namespace UnityEngine
{
    public class Object
    {
        /// <summary>Loading a scene here only records its name, so every object already stays.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }
}
