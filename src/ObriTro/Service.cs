using System.Collections.Generic;
using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// The game's services, one shared instance of each, as components of one "Services" object that
    /// outlives scene loads: the first Get of a service makes it.
    /// </summary>
    public class Service
    {
        private static GameObject root;

        public static T Get<T>() where T : Component
        {
            if (root == null)
            {
                root = new GameObject("Services");
                Object.DontDestroyOnLoad(root);
            }
            T service = root.GetComponent<T>();
            return service != null ? service : root.AddComponent<T>();
        }
    }

    /// <summary>
    /// The game's log, onto the engine's.
    /// </summary>
    public static class D
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void Warn(object message)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// With withStackTrace, the caller's stack is logged after the message.
        /// </summary>
        public static void Error(object message, bool withStackTrace = false)
        {
            Debug.LogError(withStackTrace ? message + "\n" + System.Environment.StackTrace : message);
        }
    }
}
