// Stand-in for Unity's value types and the components that only keep state here: audio, particles,
// animators, canvas groups, textures and sprites (blank placeholder art), web requests and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Object
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            (this.width, this.height, format) = (width, height, textureFormat);
            pixels = new Color32[width * height];
        }

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        /// <summary>
        /// Does nothing here, while Unity's Apply uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// Ignores pivot, which Unity keeps as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f, maxDistance = 500f;
        public bool playOnAwake = true;
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Sets the flag even with no clip, and nothing here clears it, while Unity's isPlaying
        /// turns false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void PlayOneShot(AudioClip oneShot) => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        public float speed = 1f;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        /// <summary>
        /// Triggers are never cleared here, unlike Unity, which resets a trigger once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animator)base.CloneFor(owner);
            (copy.bools, copy.triggers) = (new Dictionary<string, bool>(bools), new HashSet<string>(triggers));
            return copy;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value) => fields[fieldName] = value;

        public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
    }

    /// <summary>A web request, answered in process by the game-server stand-in; a page it doesn't serve ends with an error.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            text = GameServer.Answer(url, form?.fields, out var image);
            texture = image;
            if (text is null)
                (text, error) = (string.Empty, "Cannot resolve destination host");
        }

        public string url { get; }
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Always true, since the constructor answers at once, while Unity's WWW finishes over
        /// later frames.
        /// </summary>
        public bool isDone => true;

        public void Dispose() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;

        internal override bool KeepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// LoadSceneAsync ignores its mode, which in Unity chooses between replacing and adding to the
    /// loaded scenes.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of a frame once allowSceneActivation is true; until then progress is 0.9.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) =>
            Engine.pendingScene = new AsyncOperation { sceneName = sceneName, progress = 0.9f };
    }
}
