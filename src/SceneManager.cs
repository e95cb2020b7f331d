/*
 * Loads a scene by name, or goes back to the scene named by GlobalData.LastScenes; nothing here
 * records that value.
 */
using UnityEngine;

public static class SceneManager
{
    public static void LoadAppScenes(string name)
    {
        Application.LoadLevel(name);
    }

    public static void BackScenes()
    {
        Application.LoadLevel(GlobalData.LastScenes);
    }
}
