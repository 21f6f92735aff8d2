// Stand-in for the Unity engine's rendering, animation, audio and particle components (UnityEngine):
// they keep the state the scripts set and draw, play and sound nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(Material source = null)
        {
            if (source != null)
            {
                name = source.name;
                color = source.color;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        private bool ownMaterial;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                }

                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        /// <summary>Host side: where the line is drawn.</summary>
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>Keeps parameter values; a trigger stays set, since no state machine uses it up.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> values = new Dictionary<int, bool>();

        public static int StringToHash(string name) => name.Aggregate(17, (hash, c) => unchecked(hash * 31 + c));

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => values[id] = true;
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public bool GetBool(string name) => values.TryGetValue(StringToHash(name), out bool value) && value;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsByType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
    }

    /// <summary>No sound device: a one-shot plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public MinMaxCurve startLifetime = 1f;
        public Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration => system.duration;
            public MinMaxCurve startLifetime => system.startLifetime;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constantMax = constant };
        }
    }

    public class Texture2D : Object
    {
    }
}
