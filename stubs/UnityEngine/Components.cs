// Stand-in for Unity's rendering, effect, animation and audio components as plain state holders:
// Camera, Renderer, Material, Shader, ParticleSystem, Animator, AudioSource, AudioClip, HideFlags.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        Material _material;

        public Material material
        {
            get => _material ??= new Material((Shader)null);
            set => _material = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>Stand-in only: makes a shader that Shader.Find returns under that name (until EngineLoop.Reset).</summary>
        public Shader(string name)
        {
            _name = name;
            s_Shaders[name] = this;
        }

        public static Shader Find(string name) => name != null && s_Shaders.TryGetValue(name, out Shader s) && s ? s : null;

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        internal static void Reset() => s_Shaders.Clear();
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out float v) ? v : 0f;
    }

    public class ParticleSystem : Component
    {
        bool _playing;

        public bool isPlaying => _playing;

        /// <summary>Plays this system and the ones on its active children, as Unity's Play() does.</summary>
        public void Play()
        {
            _playing = true;
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>()) ps._playing = true;
        }

        public void Stop()
        {
            _playing = false;
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>()) ps._playing = false;
        }
    }

    /// <summary>Parameters kept in a table; no state machine.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, int> _ints = new Dictionary<string, int>();
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetInteger(string name, int value) => _ints[name] = value;
        public int GetInteger(string name) => _ints.TryGetValue(name, out int v) ? v : 0;
        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    public class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>A silent placeholder clip.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { _name = name };
    }

    /// <summary>isPlaying is true from Play() until Stop(); PlayOneShot leaves it alone.</summary>
    public class AudioSource : Behaviour
    {
        bool _playing;

        public AudioClip clip { get; set; }
        public bool isPlaying => _playing;
        public void Play() => _playing = !ReferenceEquals(clip, null);
        public void Stop() => _playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
