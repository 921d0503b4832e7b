// Stand-in for Microsoft.Xna.Framework.Graphics of XNA 3.1. Color is real (byte channels); there
// is no GPU, so textures, render targets and effects are plain placeholders.

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), 255) { }
        public Color(Vector3 rgb) : this(rgb.X, rgb.Y, rgb.Z) { }

        static byte ToByte(float value) { return (byte)(System.Math.Clamp(value, 0f, 1f) * 255f + 0.5f); }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }

        public static Color Lerp(Color a, Color b, float amount)
        {
            return new Color(
                (byte)(a.R + (b.R - a.R) * amount), (byte)(a.G + (b.G - a.G) * amount),
                (byte)(a.B + (b.B - a.B) * amount), (byte)(a.A + (b.A - a.A) * amount));
        }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Color c && c == this; }
        public override int GetHashCode() { return R | G << 8 | B << 16 | A << 24; }
    }

    public class Texture
    {
        public string Name { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    /// <summary>A target that nothing draws to; GetTexture hands out one placeholder texture.</summary>
    public class RenderTarget2D
    {
        /// <summary>
        /// XNA's RenderTarget2D is built from a graphics device and a size, and its GetTexture
        /// gives the drawn image; this one has neither.
        /// </summary>
        readonly Texture2D texture = new Texture2D();

        public Texture2D GetTexture() { return texture; }
    }

    public class Effect
    {
        public string Name { get; set; }
    }

    public enum MultiSampleType { None, TwoSamples, FourSamples }

    public enum PrimitiveType { TriangleList, TriangleStrip }
}
