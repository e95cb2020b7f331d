using System;
using UnityEngine;

public static class GlobalUtils
{
    /// <summary>Makes the named object with that component, kept across scenes, unless it exists.</summary>
    public static void InitObjDontDestry_with(Type type, string name)
    {
        if (GameObject.Find(name) == null)
        {
            GameObject go = new GameObject(name);
            go.AddComponent(type);
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
    }
}
