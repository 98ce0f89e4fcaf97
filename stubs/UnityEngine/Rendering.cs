// Stand-in for Unity's rendering types (Shader, Material, Texture2D, Sprite, renderers, Camera, Canvas, Graphics), written from their callers in src/. Nothing is drawn.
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
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Bilinear
    }

    public static class Graphics
    {
        /// <summary>
        /// Fixed at Tier2 here, whatever the machine; Unity reports the tier of the hardware in
        /// use.
        /// </summary>
        public static Rendering.GraphicsTier activeTier => Rendering.GraphicsTier.Tier2;
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id))
            {
                // Ids here count up from 1 in the order names are first seen (the first name gets
                // 1, the next 2), not Unity's own values, so only equality between ids carries
                // over.
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }

        /// <summary>
        /// The global setters store nothing in this stub, unlike Unity, where the value reaches
        /// every shader that reads it.
        /// </summary>
        public static void SetGlobalFloat(int id, float value)
        {
        }

        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalColor(int id, Color value)
        {
        }
    }

    public class Material : Object
    {
        public void SetFloat(string name, float value)
        {
        }

        public void SetColor(int id, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetTextureScale(string name, Vector2 value)
        {
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// SetPixels, ReadPixels and Apply do nothing here, so the texture never holds pixel data,
        /// unlike Unity's Texture2D.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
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
        public int positionCount
        {
            set { }
        }

        public void SetPositions(Vector3[] positions)
        {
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
