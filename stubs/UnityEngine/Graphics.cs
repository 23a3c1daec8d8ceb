// Stand-in for the engine's renderers, audio, animation and text: they keep their state only (colours,
// sprites, texts, the clip playing) so that a host can print it; nothing is drawn and nothing is heard.
using System;
using System.IO;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
    }

    public class Font : Object
    {
        public Material material = new Material();
        public Font(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        public bool applied;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            this.width = width;
            this.height = height;
        }
        /// <summary>There is no screen to read: the texture keeps its size only.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { applied = true; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };

        internal static Sprite FromPng(string path)
        {
            var b = File.ReadAllBytes(path);
            int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            return Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial = new Material();
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] p) { positions = (Vector3[])p.Clone(); }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float startSizeMultiplier = 1f;
        public float rateOverTimeMultiplier = 1f;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>Handles that write through to the system, as the engine's modules do.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;
            public float startSizeMultiplier { get => system.startSizeMultiplier; set => system.startSizeMultiplier = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier { get => system.rateOverTimeMultiplier; set => system.rateOverTimeMultiplier = value; }
        }

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>A call, by method name, to the scripts on the animator's object when playback passes time.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>Keeps its float parameters (a trigger does nothing), and plays its one state's clip once a
    /// frame, held at either end, sending the clip's events it passes.</summary>
    public class Animator : Behaviour
    {
        public AnimationClip clip = new AnimationClip();
        public float normalizedTime;
        public float speed = 1f;
        /// <summary>The float parameter the state's speed is multiplied by, as set in the controller; none by default.</summary>
        public string speedParameter;
        public System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = normalizedTime };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => new[] { new AnimatorClipInfo { clip = clip } };

        void Update()
        {
            var from = normalizedTime;
            var rate = speed * (speedParameter == null ? 1f : floats.TryGetValue(speedParameter, out var v) ? v : 0f);
            normalizedTime = Mathf.Clamp01(normalizedTime + rate * Time.deltaTime / clip.length);
            foreach (var e in clip.events)
            {
                var at = e.time / clip.length;
                if (from < at && at <= normalizedTime || normalizedTime <= at && at < from)
                    foreach (var mb in GetComponents<MonoBehaviour>()) Messages.Send(mb, e.functionName);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public bool loaded;
        public void LoadAudioData() { loaded = true; }
        public void UnloadAudioData() { loaded = false; }

        /// <summary>Reads the length from a PCM .wav file's header.</summary>
        internal static AudioClip FromWav(string path)
        {
            var b = File.ReadAllBytes(path);
            int byteRate = BitConverter.ToInt32(b, 28);
            int pos = 12, dataSize = 0;
            while (pos + 8 <= b.Length)
            {
                var id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "data") { dataSize = size; break; }
                pos += 8 + size + (size & 1);
            }
            return new AudioClip { length = byteRate > 0 ? dataSize / (float)byteRate : 0f };
        }
    }

    /// <summary>Plays nothing: it records the clip and when it started, so isPlaying turns false once the
    /// clip's length has passed (on the unscaled clock, as sound does not pause with time).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float startedAt = -1f;

        /// <summary>Host: told of every clip started, with its source.</summary>
        public static event Action<AudioSource, AudioClip> Played;

        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            startedAt = Time.unscaledTime;
            if (clip != null) Played?.Invoke(this, clip);
        }

        public void Stop() { startedAt = -1f; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Played?.Invoke(this, oneShot);
        }
    }
}
