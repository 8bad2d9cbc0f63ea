/*
 * Scene-local singleton: Instance is cached on first access, found in the scene, or created on a
 * new object. It does not persist across scene loads.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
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

            // Each Awake overwrites the cache, so the instance that wakes last becomes Instance.
            _instance = this as T;
        }
    }
}
