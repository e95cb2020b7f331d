// Stands in for Unity's GameObject: a named object holding components, found by name while active.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        private static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public string name;
        public bool activeSelf = true;
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
        }

        /// <summary>The newest active object with that name, or null.</summary>
        public static GameObject Find(string name)
        {
            for (int i = live.Count - 1; i >= 0; i--)
            {
                // Only a whole-name match is made here; Unity's Find also takes a slash-separated
                // path through the hierarchy.
                if (live[i].activeSelf && live[i].name == name)
                {
                    return live[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only the flag changes here; Unity's SetActive also runs OnEnable or OnDisable on the
        /// components.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>Makes the component, attaches it and calls its Awake, as Unity does.</summary>
        public MonoBehaviour AddComponent(Type type)
        {
            MonoBehaviour c = (MonoBehaviour)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Awake always runs here, even on an inactive object; Unity puts it off until the
            // object is first activated.
            Call(c, "Awake", null, false);
            return c;
        }

        public T AddComponent<T>() where T : MonoBehaviour
        {
            return (T)AddComponent(typeof(T));
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>Calls the named method, private ones too, on every component that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour c in components.ToArray())
            {
                received |= Call(c, methodName, value, true);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static bool Call(MonoBehaviour c, string methodName, object value, bool passValue)
        {
            MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                return false;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }
    }
}
