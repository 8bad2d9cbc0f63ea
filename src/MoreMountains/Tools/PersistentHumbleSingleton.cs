/*
 * Singleton base in which the newest instance wins. Each Awake marks itself as persistent across
 * scenes, stamps its creation time and destroys any instance of the same type that was created
 * earlier. Instance is found lazily, or created on a hidden, unsaved object if none exists.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public class PersistentHumbleSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;
        public float InitializationTime;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The scene is searched only when nothing is cached, and a hidden object that
                    // is never saved is created as a last resort.
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
                        obj.hideFlags = HideFlags.HideAndDontSave;
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // The creation time is used below to tell older instances from this one.
            InitializationTime = Time.time;

            DontDestroyOnLoad(gameObject);
            // destroys older instances of the same type
            T[] existing = FindObjectsOfType<T>();
            foreach (T item in existing)
            {
                // Only instances with an earlier time are destroyed. An instance with the same
                // time survives.
                if (item != this && item.GetComponent<PersistentHumbleSingleton<T>>().InitializationTime < InitializationTime)
                {
                    Destroy(item.gameObject);
                }
            }

            // _instance is assigned here only when nothing was cached yet.
            if (_instance == null)
            {
                _instance = this as T;
            }
        }
    }
}
