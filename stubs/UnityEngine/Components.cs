// Stand-in for Unity's built-in components the scripts use: audio (blank placeholders that report
// each play on the console), renderer and material offsets, 2D circle triggers, UI and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float playingUntil = -1f;

        public bool isPlaying { get { return Time.realtimeSinceStartup < playingUntil; } }

        public void Play()
        {
            Report(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Report(oneShot);
        }

        public void Stop()
        {
            if (isPlaying)
                Console.WriteLine("[sound] stop " + (clip != null ? clip.name : "(none)"));
            playingUntil = -1f;
        }

        private void Report(AudioClip played)
        {
            if (played == null)
                return;
            playingUntil = Time.realtimeSinceStartup + played.length;
            Console.WriteLine("[sound] play " + played.name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.TryGetValue(name, out Vector2 offset) ? offset : Vector2.zero;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>Two active circles on different objects that start to overlap both get OnTriggerEnter2D.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        /// <summary>Null reads as empty, as in Unity.</summary>
        public string text
        {
            get { return m_Text ?? string.Empty; }
            set { m_Text = value; }
        }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    /// <summary>A click runs onClick, wired as the scene wires it.</summary>
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyFor(IDictionary<Object, Object> map);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        /// <summary>
        /// Instantiate keeps the listeners set up on the original (as the inspector's persistent
        /// listeners are kept): one bound to an object in the copied hierarchy is bound to its copy.
        /// </summary>
        internal override UnityEventBase CopyFor(IDictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in listeners)
            {
                if (call.Target is Object target && map.TryGetValue(target, out Object mapped))
                    copy.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method));
                else
                    copy.listeners.Add(call);
            }
            return copy;
        }
    }
}
