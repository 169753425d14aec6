// Stand-in for Unity's rendering assets (Renderer, Material, Texture2D, Color32): no drawing, only the
// state the project reads and writes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c) { return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a)); }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        static byte Byte(float f) { return (byte)System.Math.Round(Mathf.Clamp01(f) * 255); }
    }

    public class Texture2D : Object {
        Color32[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Color32[] GetPixels32() { return pixels.ToArray(); }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
    }

    public class Material : Object {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }

    public class Renderer : Component {
        public Material[] materials = new Material[0];
    }
}
