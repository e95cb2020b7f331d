// Stands in for Unity's Application: loading a scene only records its name.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName = string.Empty;

        public static void LoadLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            loadedLevelName = name;
        }
    }
}
