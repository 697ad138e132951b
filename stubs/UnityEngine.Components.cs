// Stand-in for the Unity engine's built-in components and assets (UnityEngine): only the members the
// game calls, doing their work for real; nothing is drawn or heard, the host reads their state.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>The sprite's extent in world units, centred on its pivot.</summary>
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { bounds = new Bounds(center, size) };
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, new Vector3(0, 0, 0));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public override Bounds bounds => sprite == null ? base.bounds : new Bounds(transform.position + sprite.bounds.center, sprite.bounds.size);
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>The state playing, and the seconds it has played while the animator is enabled.</summary>
        public string state { get; private set; } = "";
        public float stateTime { get; private set; }

        /// <summary>Without a normalized time, a state that is already playing goes on; with one, it restarts.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName == state && float.IsNegativeInfinity(normalizedTime)) return;
            state = stateName;
            stateTime = 0f;
        }

        internal override void EngineUpdate() => stateTime += Time.deltaTime;
    }

    /// <summary>A moved body reaches its target at the next physics step; none runs while time stands still.</summary>
    public class Rigidbody2D : Component
    {
        private Vector2? _Target;
        public void MovePosition(Vector2 position) => _Target = position;

        internal void Step()
        {
            if (_Target is Vector2 target) transform.position = new Vector3(target.x, target.y, transform.position.z);
            _Target = null;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        private bool _Playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>Seconds played; sound runs on unscaled time and at its pitch.</summary>
        public float time { get; private set; }
        public bool isPlaying => _Playing && clip != null && (loop || time < clip.length);

        public void Play() { _Playing = true; time = 0f; }
        public void Stop() => _Playing = false;

        internal override void EngineUpdate() { if (isPlaying) time += Time.unscaledDeltaTime * pitch; }
    }
}
