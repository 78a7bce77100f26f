using Android.Graphics;
using MikePhil.Charting.Components;

namespace Shire.Android.Controls.Charts
{
    /// <summary>
    /// A limit line whose label is drawn on a filled background, padded by PaddingHorizontal and
    /// PaddingVertical (in dp) around the text (BackgroundLimitLineYAxisRenderer draws it).
    /// </summary>
    public class BackgroundLimitLine : LimitLine
    {
        public BackgroundLimitLine(float limit, string label) : base(limit, label)
        {
        }

        public Color BackgroundColor { get; set; } = Color.Transparent;

        public Color BorderColor { get; set; } = Color.Transparent;

        public float PaddingHorizontal { get; set; }

        public float PaddingVertical { get; set; }
    }
}
