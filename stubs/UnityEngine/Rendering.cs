// Stand-in for what Unity draws, animates and plays: renderers, sprites, the Animator, particle
// systems, the camera and audio. Nothing is drawn or heard; each keeps the state the game sets
// and reads, and a clip that starts playing prints "sound: clip".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Host side: a blank sprite of that size in world units.</summary>
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        public Vector2 size { get; }
        /// <summary>
        /// Always centred on the origin, like a sprite with a centred pivot; Unity's Sprite.bounds
        /// moves with the sprite's pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;

        public Bounds bounds
        {
            get
            {
                // Rotation and the sprite's pivot are not taken in, unlike Unity's world-space
                // renderer bounds.
                Vector3 s = sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Gradient colorGradient { get; set; }

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class TrailRenderer : Renderer { }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Keeps the state each layer was told to play and the parameters; no clip runs.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Forgotten when the object is deactivated, as Unity's starts again from its default state.</summary>
        internal readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        [field: SerializeField] public AnimatorCullingMode cullingMode { get; set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A layer of -1 is stored as layer 0 and normalizedTime is ignored; Unity with -1
            // searches every layer for the state, and a new state shows in its state info only
            // after the next update.
            states[Math.Max(layer, 0)] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            states.TryGetValue(layerIndex, out string state);
            return new AnimatorStateInfo { state = state };
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] internal float shapeRadius = 1f;
        [field: SerializeField] public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty body: there are no particles to remove, unlike Unity's Clear.
        /// </summary>
        public void Clear() { }

        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>Like Unity's module: a view whose setters write through to the system.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public float radius
            {
                get { return system.shapeRadius; }
                set { system.shapeRadius = value; }
            }
        }
    }

    /// <summary>Perspective camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;

        internal override void OnAttach() { Engine.cameras.Add(this); }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                // The first enabled, active camera in attach order, whatever its tag; Unity's
                // Camera.main only returns a camera tagged MainCamera.
                foreach (Camera c in Engine.cameras)
                    if (c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        /// <summary>Viewport (0..1, 0..1, distance) to world, on the plane at that distance.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            // The camera's rotation is not applied.
            float height = 2f * viewport.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float width = height * aspect;
            Vector3 p = transform.position;
            return new Vector3(p.x + (viewport.x - 0.5f) * width, p.y + (viewport.y - 0.5f) * height, p.z + viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>A blank clip: nothing to hear, only its name.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
            Announce(clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Announce(oneShot); }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
        }

        public void Pause()
        {
            if (isPlaying) isPaused = true;
        }

        public void UnPause() { isPaused = false; }

        void Announce(AudioClip c)
        {
            if (c != null && !mute) Console.WriteLine("sound: " + c.name);
        }
    }
}
