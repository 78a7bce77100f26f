// Stands in for Splat.Drawing's Android colour extensions: a colour as Android's ARGB colour.
using System.Drawing;

namespace Splat
{
    public static class ColorExtensions
    {
        public static Android.Graphics.Color ToNative(this SplatColor color) => new Android.Graphics.Color(color.ToArgb());

        public static Android.Graphics.Color ToNative(this Color color) => new Android.Graphics.Color(color.ToArgb());

        /// <summary>Android paints a solid colour with the colour itself.</summary>
        public static Android.Graphics.Color ToNativeBrush(this Color color) => color.ToNative();
    }
}
