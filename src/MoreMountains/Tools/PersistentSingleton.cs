/*
 * Singleton base in which the first instance wins. The first instance to wake becomes Instance and
 * survives scene loads, and any later instance destroys its own object. Instance also finds or
 * creates one lazily.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;
        protected bool _enabled;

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
                        // Unlike the humble variant, the created object is visible and carries no
                        // hide flags.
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

            // Only the first instance is kept and persisted. Any other instance destroys itself,
            // so duplicates placed in later scenes disappear.
            if (_instance == null)
            {
                // first instance: keep it across scene loads
                _instance = this as T;
                DontDestroyOnLoad(transform.gameObject);
                // _enabled is set only on the instance that was kept.
                _enabled = true;
            }
            else if (this != _instance)
            {
                Destroy(gameObject);
            }
        }
    }
}
