// Stands in for Unity's textures, sprites and camera: real pixels, no drawing to a screen.
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point }

    public class Texture2D : Object
    {
        public int width, height;
        public FilterMode filterMode;
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color[] GetPixels() => pixels.Select(p => (Color)p).ToArray();

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            pixels = (Color32[])colors.Clone();
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Bounds bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) };
            return new Sprite { texture = texture, rect = rect, bounds = bounds };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        public float pixelWidth = 1280, pixelHeight = 720;

        /// <summary>
        /// Returns the first Camera found, whatever its tag, unlike Unity, which takes an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + p.x - pixelWidth / 2, c.y + p.y - pixelHeight / 2, c.z + p.z);
        }
    }
}
