/*
 * Converts between a SplatColor and a hue, saturation and value triple: hue in degrees from
 * GetHue, and saturation and value scaled to 0..1. ColorFromHSV takes the same ranges and always
 * builds a fully opaque color.
 */
using System;
using Splat;

namespace Wolf.Core.Util {
    public static class ColorUtils {
        public static void ColorToHSV(this SplatColor color, out double hue, out double saturation, out double value) {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            hue = color.GetHue();
            // Zero max (black) returns 0 to avoid dividing by zero; e.g. R=200, G=100, B=50 gives
            // max 200, min 50, saturation 1 - 50/200 = 0.75, value 200/255 ≈ 0.784.
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }

        public static SplatColor ColorFromHSV(double hue, double saturation, double value) {
            // Sector index 0..5 for non-negative hue; hue 360 wraps to sector 0, and hue 90 gives
            // hi = 1 with fraction f = 0.5.
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);

            value = value * 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            // The first FromArgb argument is alpha, so 255 makes every result fully opaque.
            int rgb = 255;
            switch (hi) {
                case 0:
                    return SplatColor.FromArgb(rgb, v, t, p);
                case 1:
                    return SplatColor.FromArgb(rgb, q, v, p);
                case 2:
                    return SplatColor.FromArgb(rgb, p, v, t);
                case 3:
                    return SplatColor.FromArgb(rgb, p, q, v);
                case 4:
                    return SplatColor.FromArgb(rgb, t, p, v);
                default:
                    return SplatColor.FromArgb(rgb, v, p, q);
            }
        }
    }
}
