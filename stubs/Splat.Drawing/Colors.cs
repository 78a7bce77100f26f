// Stands in for Splat.Drawing's colour: SplatColor, an ARGB colour (kept as a System.Drawing.Color, which
// the older callers use and which converts to and from it).
using System.Drawing;

namespace Splat
{
    public struct SplatColor
    {
        readonly Color color;

        SplatColor(Color color)
        {
            this.color = color;
        }

        public byte A => color.A;
        public byte R => color.R;
        public byte G => color.G;
        public byte B => color.B;

        public static SplatColor White => new SplatColor(Color.White);

        public static SplatColor FromArgb(int alpha, int red, int green, int blue) => new SplatColor(Color.FromArgb(alpha, red, green, blue));

        public int ToArgb() => color.ToArgb();

        /// <summary>The hue in degrees (0-360).</summary>
        public float GetHue() => color.GetHue();

        public static implicit operator SplatColor(Color color) => new SplatColor(color);

        public static implicit operator Color(SplatColor color) => color.color;

        public override string ToString() => color.ToString();
    }
}
