// Stand-in for what the Unity engine draws or plays (UnityEngine): plain holders of the state the
// game sets, so a host or a test can read it back. Nothing is drawn and no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value)
                    positions.Add(Vector3.zero);
                positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPositions(Vector3[] values)
        {
            for (var i = 0; i < values.Length && i < positions.Count; i++)
                positions[i] = values[i];
        }

        public void SetPosition(int index, Vector3 value) => positions[index] = value;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void Clear()
        {
        }
    }

    /// <summary>Records each clip it plays, with its volume and pitch.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public readonly List<(AudioClip clip, float volume, float pitch)> played =
            new List<(AudioClip clip, float volume, float pitch)>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add((clip, volumeScale, pitch));
    }

    /// <summary>Keeps the triggers and bools set on it.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class ParticleSystem : Component
    {
        public float rateOverTime;
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => isPlaying = true;

        /// <summary>Writes through to its system, as the engine's module does.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public float rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value;
            }
        }
    }

    /// <summary>Its pixel size is the screen's.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;
    }
}
