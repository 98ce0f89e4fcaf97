// Stand-in for Unity's rendering types (Shader, Material, Texture2D, Sprite, renderers, Camera, Canvas, Graphics), written from their callers in src/. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2
    }
}

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier => Rendering.GraphicsTier.Tier2;
    }

    /// <summary>Holds global shader properties so they can be read back.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(int id, float value) => s_Globals[id] = value;
        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => s_Globals[id] = value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[PropertyToID(name)] = value;
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(PropertyToID(name), out object v) ? (float)v : 0;
        public static Color GetGlobalColor(string name) => s_Globals.TryGetValue(PropertyToID(name), out object v) ? (Color)v : default(Color);
    }

    /// <summary>Holds its properties so they can be read back.</summary>
    public class Material : Object
    {
        [NonSerialized]
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        private T Get<T>(string key) => m_Properties.TryGetValue(key, out object v) ? (T)v : default(T);
        private static string Key(int id) => "#" + id;
        private static string Key(string name) => Key(Shader.PropertyToID(name));

        public void SetFloat(string name, float value) => m_Properties[Key(name)] = value;
        public void SetFloat(int id, float value) => m_Properties[Key(id)] = value;
        public float GetFloat(string name) => Get<float>(Key(name));
        public void SetColor(string name, Color value) => m_Properties[Key(name)] = value;
        public void SetColor(int id, Color value) => m_Properties[Key(id)] = value;
        public Color GetColor(string name) => Get<Color>(Key(name));
        public void SetTexture(string name, Texture value) => m_Properties[Key(name)] = value;
        public Texture GetTexture(string name) => Get<Texture>(Key(name));
        public void SetTextureScale(string name, Vector2 value) => m_Properties[Key(name) + "_ST"] = value;
        public void SetTextureOffset(string name, Vector2 value) => m_Properties[Key(name) + "_Offset"] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Keeps its pixels.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        /// <summary>Nothing is drawn: the screen reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    m_Pixels[(destY + y) * width + destX + x] = new Color(0, 0, 0);
                }
            }
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

    }

    public class ParticleSystem : Component
    {
    }

    /// <summary>Looks along +z from its position (no rotation), with a plain perspective projection.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in StandIn.Engine.s_GameObjects)
                {
                    Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float halfHeight = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * d.z;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            return new Vector3((d.x / halfWidth + 1) / 2 * pixelWidth, (d.y / halfHeight + 1) / 2 * pixelHeight, d.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}
