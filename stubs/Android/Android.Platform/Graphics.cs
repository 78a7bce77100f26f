// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): colors are real ARGB values;
// paints, typefaces, drawables and canvases keep what is set on them; nothing is drawn (no renderer here).
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	/// <summary>An ARGB color.</summary>
	public partial struct Color
	{
		readonly int argb;

		public Color (int argb)
		{
			this.argb = argb;
		}

		public Color (byte r, byte g, byte b) : this (r, g, b, 255) { }

		public Color (int r, int g, int b) : this (r, g, b, 255) { }

		public Color (int r, int g, int b, int a)
		{
			argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte G => (byte) (argb >> 8);
		public byte B => (byte) argb;

		public int ToArgb () => argb;

		public static implicit operator int (Color color) => color.argb;

		public static bool operator == (Color a, Color b) => a.argb == b.argb;
		public static bool operator != (Color a, Color b) => a.argb != b.argb;
		public override bool Equals (object obj) => obj is Color other && other.argb == argb;
		public override int GetHashCode () => argb;
		public override string ToString () => "#" + argb.ToString ("x8");

		public static Color Argb (int alpha, int red, int green, int blue) => new Color (red, green, blue, alpha);
		public static Color Rgb (int red, int green, int blue) => new Color (red, green, blue);

		/// <summary>"#rrggbb", "#aarrggbb" or a color name (red, blue, white ...).</summary>
		public static Color ParseColor (string colorString)
		{
			if (colorString != null && colorString.StartsWith ("#", StringComparison.Ordinal) && (colorString.Length == 7 || colorString.Length == 9)
				&& uint.TryParse (colorString.Substring (1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
				return new Color ((int) (colorString.Length == 7 ? value | 0xff000000 : value));
			// The stub knows only these names and throws for the rest; Android's Color.parseColor
			// also accepts names such as "grey", "lime", "navy" and "teal".
			switch (colorString?.ToLowerInvariant ()) {
			case "black": return Black;
			case "darkgray": return DarkGray;
			case "gray": return Gray;
			case "lightgray": return LightGray;
			case "white": return White;
			case "red": return Red;
			case "green": return Green;
			case "blue": return Blue;
			case "yellow": return Yellow;
			case "cyan": return Cyan;
			case "magenta": return Magenta;
			case "transparent": return Transparent;
			}
			throw new Java.Lang.IllegalArgumentException ("Unknown color");
		}

		public static Color Transparent => new Color (0);
		public static Color Black => new Color (unchecked ((int) 0xff000000));
		public static Color White => new Color (unchecked ((int) 0xffffffff));
		public static Color Red => new Color (unchecked ((int) 0xffff0000));
		public static Color Green => new Color (unchecked ((int) 0xff00ff00));
		public static Color Blue => new Color (unchecked ((int) 0xff0000ff));
		public static Color Yellow => new Color (unchecked ((int) 0xffffff00));
		public static Color Cyan => new Color (unchecked ((int) 0xff00ffff));
		public static Color Magenta => new Color (unchecked ((int) 0xffff00ff));
		public static Color Gray => new Color (unchecked ((int) 0xff888888));
		public static Color DarkGray => new Color (unchecked ((int) 0xff444444));
		public static Color DimGray => new Color (unchecked ((int) 0xff696969));
		public static Color LightGray => new Color (unchecked ((int) 0xffcccccc));
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	[Register ("android/graphics/Typeface", DoNotGenerateAcw = true)]
	public partial class Typeface : Java.Lang.Object
	{
		Typeface (TypefaceStyle style) { Style = style; }

		public virtual TypefaceStyle Style { get; }

		public static Typeface Default { get; } = new Typeface (TypefaceStyle.Normal);

		public static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface (style);
		public static Typeface Create (string familyName, TypefaceStyle style) => new Typeface (style);
		public static Typeface CreateFromFile (string path) => new Typeface (TypefaceStyle.Normal);
	}

	[Register ("android/graphics/Paint", DoNotGenerateAcw = true)]
	public partial class Paint : Java.Lang.Object
	{
		public Paint () { }
		public Paint (PaintFlags flags) { Flags = flags; }
		/// <summary>
		/// Copies only flags, color, text size and stroke width; Android's copy constructor copies
		/// every attribute, including typeface, shader, filter and alignment.
		/// </summary>
		public Paint (Paint paint) { Flags = paint.Flags; Color = paint.Color; TextSize = paint.TextSize; StrokeWidth = paint.StrokeWidth; }

		public virtual PaintFlags Flags { get; set; }
		public virtual Color Color { get; set; } = Color.Black;
		/// <summary>
		/// Kept apart from Color here, so setting one leaves the other unchanged; in Android the
		/// paint's alpha is the alpha byte of its color.
		/// </summary>
		public virtual int Alpha { get; set; } = 255;
		public virtual float TextSize { get; set; } = 12;
		public virtual float StrokeWidth { get; set; }
		/// <summary>
		/// Separate from Flags here; in Android, setting AntiAlias sets or clears the AntiAlias bit
		/// in Flags.
		/// </summary>
		public virtual bool AntiAlias { get; set; }
		public virtual Typeface Typeface { get; set; }
		public virtual Typeface SetTypeface (Typeface typeface) => Typeface = typeface;
		/// <summary>
		/// The style is ignored, unlike Android, which stores it on the paint.
		/// </summary>
		public virtual void SetStyle (Style style) { }
		public virtual void SetShadowLayer (float radius, float dx, float dy, Color shadowColor) { }
		public virtual ColorFilter ColorFilter { get; set; }
		public virtual Shader Shader { get; set; }
		public virtual PathEffect PathEffect { get; set; }
		public virtual Align TextAlign { get; set; }
		public virtual Cap StrokeCap { get; set; }
		public virtual Join StrokeJoin { get; set; }
		public virtual bool UnderlineText { get; set; }

		[Register ("android/graphics/Paint$Cap", DoNotGenerateAcw = true)]
		public sealed partial class Cap : Java.Lang.Enum
		{
			Cap () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Cap Butt { get; } = new Cap ();
			public static Cap Round { get; } = new Cap ();
			public static Cap Square { get; } = new Cap ();
		}

		[Register ("android/graphics/Paint$Join", DoNotGenerateAcw = true)]
		public sealed partial class Join : Java.Lang.Enum
		{
			Join () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Join Miter { get; } = new Join ();
			public static Join Round { get; } = new Join ();
		}

		/// <summary>Text width: no font metrics here, so a size-based estimate.</summary>
		public virtual float MeasureText (string text) => (text?.Length ?? 0) * TextSize * 0.5f;

		/// <summary>
		/// The stub sets bounds to (0, 0, estimated width, TextSize); Android returns tight glyph
		/// bounds relative to the baseline, so Top is usually negative.
		/// </summary>
		public virtual void GetTextBounds (string text, int start, int end, Rect bounds) => bounds.Set (0, 0, (int) MeasureText (text?.Substring (start, end - start)), (int) TextSize);

		[Register ("android/graphics/Paint$Style", DoNotGenerateAcw = true)]
		public sealed partial class Style : Java.Lang.Enum
		{
			Style () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Style Fill { get; } = new Style ();
			public static Style Stroke { get; } = new Style ();
			public static Style FillAndStroke { get; } = new Style ();
		}

		[Register ("android/graphics/Paint$Align", DoNotGenerateAcw = true)]
		public sealed partial class Align : Java.Lang.Enum
		{
			Align () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Align Center { get; } = new Align ();
			public static Align Left { get; } = new Align ();
			public static Align Right { get; } = new Align ();
		}
	}

	[Register ("android/graphics/Shader", DoNotGenerateAcw = true)]
	public partial class Shader : Java.Lang.Object
	{
		public Shader () { }
	}

	[Register ("android/graphics/PathEffect", DoNotGenerateAcw = true)]
	public partial class PathEffect : Java.Lang.Object
	{
		public PathEffect () { }
	}

	[Register ("android/graphics/ColorFilter", DoNotGenerateAcw = true)]
	public partial class ColorFilter : Java.Lang.Object
	{
		public ColorFilter () { }
	}

	[Register ("android/graphics/PorterDuff", DoNotGenerateAcw = true)]
	public partial class PorterDuff : Java.Lang.Object
	{
		[Register ("android/graphics/PorterDuff$Mode", DoNotGenerateAcw = true)]
		public sealed partial class Mode : Java.Lang.Enum
		{
			Mode () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static Mode Clear { get; } = new Mode ();
			public static Mode Multiply { get; } = new Mode ();
			public static Mode Src { get; } = new Mode ();
			public static Mode SrcAtop { get; } = new Mode ();
			public static Mode SrcIn { get; } = new Mode ();
			public static Mode Screen { get; } = new Mode ();
		}
	}

	[Register ("android/graphics/PorterDuffColorFilter", DoNotGenerateAcw = true)]
	public partial class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter (Color color, PorterDuff.Mode mode) { }
	}

	[Register ("android/graphics/Matrix", DoNotGenerateAcw = true)]
	public partial class Matrix : Java.Lang.Object
	{
		public Matrix () { }
	}

	[Register ("android/graphics/Rect", DoNotGenerateAcw = true)]
	public sealed partial class Rect : Java.Lang.Object
	{
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Set (left, top, right, bottom); }

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width () => Right - Left;
		public int Height () => Bottom - Top;
		/// <summary>
		/// Integer division rounds toward zero, while Android shifts right, which rounds down: Left
		/// -3, Right 0 gives -1 here and -2 in Android. CenterY behaves the same way.
		/// </summary>
		public int CenterX () => (Left + Right) / 2;
		public void Offset (int dx, int dy) => Set (Left + dx, Top + dy, Right + dx, Bottom + dy);
		public bool Contains (int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
		public int CenterY () => (Top + Bottom) / 2;

		public void Set (int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	[Register ("android/graphics/RectF", DoNotGenerateAcw = true)]
	public partial class RectF : Java.Lang.Object
	{
		public RectF () { }
		public RectF (float left, float top, float right, float bottom) { Set (left, top, right, bottom); }

		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }
		public float Width () => Right - Left;
		public float Height () => Bottom - Top;
		public float CenterX () => (Left + Right) / 2;
		public float CenterY () => (Top + Bottom) / 2;

		public virtual void Set (float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	[Register ("android/graphics/Canvas", DoNotGenerateAcw = true)]
	public partial class Canvas : Java.Lang.Object
	{
		public Canvas () { }
		public Canvas (Bitmap bitmap) { }

		/// <summary>
		/// Always 0 here, even for a canvas made from a bitmap; Android reports the size of the
		/// target bitmap.
		/// </summary>
		public virtual int Width => 0;
		public virtual int Height => 0;
		/// <summary>
		/// Always 1 here; Android returns a save count that changes with each Save and Restore.
		/// </summary>
		public virtual int Save () => 1;
		public virtual void Restore () { }
		public virtual void Translate (float dx, float dy) { }
		public virtual void Rotate (float degrees) { }
		public virtual void Scale (float sx, float sy) { }
		public virtual void DrawRect (float left, float top, float right, float bottom, Paint paint) { }
		public virtual void DrawRect (RectF rect, Paint paint) { }
		public virtual void DrawRect (Rect rect, Paint paint) { }
		public virtual void DrawRoundRect (RectF rect, float rx, float ry, Paint paint) { }
		public virtual void DrawCircle (float cx, float cy, float radius, Paint paint) { }
		public virtual void DrawArc (RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public virtual void DrawText (string text, float x, float y, Paint paint) { }
		public virtual void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint) { }
		public virtual void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public virtual void DrawBitmap (Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
		public virtual void DrawPath (Path path, Paint paint) { }
		/// <summary>
		/// Always true here; Android returns whether the resulting clip is non-empty.
		/// </summary>
		public virtual bool ClipRect (RectF rect) => true;
		public virtual bool ClipRect (Rect rect) => true;
	}

	[Register ("android/graphics/Path", DoNotGenerateAcw = true)]
	public partial class Path : Java.Lang.Object
	{
		public Path () { }
		public virtual void MoveTo (float x, float y) { }
		public virtual void LineTo (float x, float y) { }
		public virtual void Close () { }
		public virtual void Reset () { }
	}
}

namespace Android.Graphics.Drawables
{
	[Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
	public abstract partial class Drawable : Java.Lang.Object
	{
		protected Drawable () { }
		protected Drawable (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual int Alpha { get; set; } = 255;
		public virtual Rect Bounds { get; set; } = new Rect ();
		/// <summary>
		/// A new Rect replaces Bounds here, so a Rect read from Bounds earlier does not change;
		/// Android writes into the same Rect it returns from Bounds.
		/// </summary>
		public virtual void SetBounds (int left, int top, int right, int bottom) => Bounds = new Rect (left, top, right, bottom);
		public virtual void SetColorFilter (Color color, PorterDuff.Mode mode) { }
		public virtual void SetColorFilter (ColorFilter colorFilter) { }
		public virtual void ClearColorFilter () { }
		public virtual void SetTint (int tintColor) { }
		public virtual void SetTintList (ColorStateList tint) { }
		public virtual Drawable Current => this;
		public virtual void Draw (Canvas canvas) { }
		public virtual void InvalidateSelf () { }
		/// <summary>
		/// Always true here; Android returns true only when the visibility actually changes.
		/// </summary>
		public virtual bool SetVisible (bool visible, bool restart) => true;
	}

	[Register ("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
	public partial class ColorDrawable : Drawable
	{
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }

		public virtual Color Color { get; set; }
	}

	[Register ("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }

		public Bitmap Bitmap { get; }
	}

	/// <summary>A drawable resource that is not a color: no art is rendered here.</summary>
	sealed class ResourceDrawable : Drawable
	{
		internal ResourceDrawable (int id) { ResourceId = id; }
		internal int ResourceId { get; }
	}
}
