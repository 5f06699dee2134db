// Stands in for Unity's rendering, animation, particle and audio components and assets (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, Material, Shader, Texture2D, Sprite, ParticleSystem, Animation, Animator, TextMesh, AudioSource, AudioClip): they keep state and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null when no shader has
        /// that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { m_name = name };
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_name = source.m_name; m_props = new Dictionary<string, object>(source.m_props); }
        public void SetTexture(string name, Texture value) => m_props[name] = value;
        public void SetVector(string name, Vector4 value) => m_props[name] = value;
    }

    public class Renderer : Component
    {
        Material m_material;
        bool m_own;
        public bool enabled = true;
        public int sortingOrder;
        // Like Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get { if (!m_own) { m_material = m_material != null ? new Material(m_material) : new Material((Shader)null); m_own = true; } return m_material; }
            set { m_material = value; m_own = true; }
        }
        internal override void AfterClone() => m_own = false;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        ParticleSystemSimulationSpace m_space;
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }   // particles emitted so far (no lifetime here)

        public struct MainModule
        {
            internal ParticleSystem ps;
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.m_space; } set { ps.m_space = value; } }
        }
        public MainModule main => new MainModule { ps = this };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => particleCount += count;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        float m_time;
        string m_state;
        public float playbackTime { get; set; }
        /// <summary>
        /// normalizedTime stays at the value last passed to Play and never advances, unlike Unity,
        /// where it grows as the state plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = m_time };
        public void Rebind() { m_time = 0; m_state = null; }
        public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; m_time = normalizedTime; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
