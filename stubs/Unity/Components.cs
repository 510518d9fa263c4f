// Stand-in for Unity's built-in components and assets (colliders, renderers, materials, textures,
// camera, lightmaps, audio, UI text). Not Unity and not a renderer: textures know the size decoded
// from their file (StbImageSharp) and their pixels, and nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }
    public class MeshCollider : Collider { }
    public class SphereCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    /// <summary>What OnCollisionEnter/Exit receive; the host's part makes one for the object that hit.</summary>
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = { new Material(Shader.Find("Standard")) };
        private bool instanced;

        /// <summary>This renderer's own copies of its materials, made on first use as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray(); instanced = true; }
                return sharedMaterials;
            }
        }
        public Material material { get => materials[0]; set { sharedMaterials[0] = value; instanced = true; } }

        /// <summary>World-space box around the unit mesh placed by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), high = low * -1;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3((corner & 1) - 0.5f, (corner >> 1 & 1) - 0.5f, (corner >> 2 & 1) - 0.5f));
                    low = Vector3.Min(low, p);
                    high = Vector3.Max(high, p);
                }
                return new Bounds((low + high) / 2, high - low);
            }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Shader : Object
    {
        /// <summary>Shaders this stand-in's project holds; Find answers null for any other name.</summary>
        static readonly HashSet<string> projectShaders = new HashSet<string> { "Standard", "Unlit/Texture", "Universal Render Pipeline/Lit" };
        /// <summary>A shader as an asset refers to it; the host's part may name one the project lacks.</summary>
        public Shader(string name) { this.name = name; }
        public static Shader Find(string name) => projectShaders.Contains(name) ? new Shader(name) : null;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { Default }
    public enum RenderTextureReadWrite { Default, Linear }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        private byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>Decodes an image file's bytes (PNG, JPG, GIF's first frame, ...); null if they are no image.</summary>
        internal static Texture2D Decode(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                var texture = new Texture2D(image.Width, image.Height);
                texture.LoadRawTextureData(image.Data);
                return texture;
            }
            catch (Exception) { return null; }
        }

        public void LoadRawTextureData(byte[] data) => pixels = data;
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        RenderTexture(int width, int height) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height);
        public static void ReleaseTemporary(RenderTexture temp) => temp.destroyed = true;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        private float? aspectSet;
        /// <summary>The screen's aspect until set; ResetAspect returns to it.</summary>
        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }
        public void ResetAspect() => aspectSet = null;
    }

    public class LightmapData
    {
        public Texture2D lightmapColor, lightmapDir, shadowMask;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public class AudioSource : Behaviour
    {
        public Audio.AudioMixerGroup outputAudioMixerGroup;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        /// <summary>A mixer asset with its groups, as the host's part makes it.</summary>
        public AudioMixer(string name, params string[] groupNames)
        {
            this.name = name;
            foreach (string group in groupNames) groups.Add(new AudioMixerGroup { name = group, audioMixer = this });
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }
    public class Image : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
