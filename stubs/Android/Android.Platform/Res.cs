// Stand-in for Android.Content.Res (Mono.Android): the app's resources read from the resource folder the
// host sets (Android.Runtime.ResourceTable): strings, colors, dimensions (a dp is a pixel: density 1),
// integers, booleans from values/*.xml; layer lists from drawable/; raw files from raw/; a styled attribute
// from the layout element's attribute of that name. The display is a 1920x1080 landscape screen at density 1.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
	[Register ("android/content/res/Resources", DoNotGenerateAcw = true)]
	public partial class Resources : Java.Lang.Object
	{
		internal static readonly Resources App = new Resources ();

		Resources () { }

		public static Resources System => App;

		public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();

		public virtual Configuration Configuration { get; } = new Configuration ();

		public virtual AssetManager Assets => AssetManager.App;

		static NotFoundException NotFound (int id) => new NotFoundException ("Resource ID #0x" + id.ToString ("x") + (ResourceTable.GetName (id) is string n ? " (" + n + ")" : ""));

		string Value (int id) => ResourceTable.GetValue (id) ?? throw NotFound (id);

		public virtual string GetString (int id) => Value (id).Replace ("\\'", "'").Replace ("\\\"", "\"").Replace ("\\n", "\n");

		public virtual string GetString (int id, params Java.Lang.Object [] formatArgs)
			=> Java.Lang.JavaFormat.Format (GetString (id), formatArgs.Select (a => (object) a?.ToString ()).ToArray ());

		public virtual Java.Lang.ICharSequence GetTextFormatted (int id) => new Java.Lang.String (GetString (id));

		public virtual string GetText (int id) => GetString (id);

		/// <summary>
		/// The quantity is ignored and the string resource is read as is, unlike Android, which
		/// picks the plural form (one, other and so on) that matches the quantity.
		/// </summary>
		public virtual string GetQuantityString (int id, int quantity) => GetString (id);

		public virtual string GetQuantityString (int id, int quantity, params Java.Lang.Object [] formatArgs) => GetString (id, formatArgs);

		public virtual string [] GetStringArray (int id)
			=> ResourceTable.GetValueElement (id)?.Elements ("item").Select (e => ResourceTable.Resolve (e.Value.Trim ())).ToArray () ?? throw NotFound (id);

		public virtual int [] GetIntArray (int id) => GetStringArray (id).Select (s => int.Parse (s, CultureInfo.InvariantCulture)).ToArray ();

		public virtual Color GetColor (int id) => new Color (ResourceTable.ParseColor (Value (id)));

		public virtual Color GetColor (int id, Theme theme) => GetColor (id);

		/// <summary>
		/// The resource is read as a single color for every state, unlike Android, which also
		/// inflates a selector file into per-state colors.
		/// </summary>
		public virtual ColorStateList GetColorStateList (int id) => ColorStateList.ValueOf (GetColor (id));

		public virtual ColorStateList GetColorStateList (int id, Theme theme) => GetColorStateList (id);

		public virtual float GetDimension (int id) => ResourceTable.ParseDimension (Value (id));

		/// <summary>
		/// Math.Round gives 0 for a value such as 0.3, unlike Android, whose GetDimensionPixelSize
		/// makes any non-zero size at least one pixel.
		/// </summary>
		public virtual int GetDimensionPixelSize (int id) => (int) Math.Round (GetDimension (id));

		public virtual int GetDimensionPixelOffset (int id) => (int) GetDimension (id);

		public virtual int GetInteger (int id) => int.Parse (Value (id), CultureInfo.InvariantCulture);

		public virtual bool GetBoolean (int id) => bool.Parse (Value (id));

		public virtual float GetFraction (int id, int @base, int pbase)
		{
			var value = Value (id);
			var parent = value.EndsWith ("%p", StringComparison.Ordinal);
			var number = float.Parse (value.TrimEnd ('p', '%'), CultureInfo.InvariantCulture) / (value.Contains ("%") ? 100 : 1);
			return number * (parent ? pbase : @base);
		}

		/// <summary>A drawable: a color resource gives a ColorDrawable, a layer list (drawable/NAME.xml) a LayerDrawable of
		/// its items with their ids; other art is not rendered here.</summary>
		public virtual Drawable GetDrawable (int id)
		{
			if (ResourceTable.GetName (id) == null)
				throw NotFound (id);
			var value = ResourceTable.GetValue (id);
			if (value != null && value.StartsWith ("#", StringComparison.Ordinal))
				return new ColorDrawable (new Color (ResourceTable.ParseColor (value)));
			var file = ResourceTable.GetFile (id);
			return file != null && file.EndsWith (".xml", StringComparison.Ordinal) ? Inflate (XDocument.Load (file).Root, id) : new ResourceDrawable (id);
		}

		Drawable Inflate (XElement element, int id)
		{
			if (element.Name.LocalName != "layer-list")
				return new ResourceDrawable (id);
			XNamespace android = "http://schemas.android.com/apk/res/android";
			var items = element.Elements ("item").ToList ();
			return new LayerDrawable (items.Select (item => (string) item.Attribute (android + "drawable") is string reference
					? GetDrawable (ResourceTable.ResolveReference (reference)) : Inflate (item.Elements ().First (), 0)).ToArray (),
				items.Select (item => ResourceTable.ResolveReference ((string) item.Attribute (android + "id"))).ToArray ());
		}

		public virtual Drawable GetDrawable (int id, Theme theme) => GetDrawable (id);

		public virtual global::System.IO.Stream OpenRawResource (int id) => global::System.IO.File.OpenRead (ResourceTable.GetFile (id) ?? throw NotFound (id));

		public virtual int GetIdentifier (string name, string defType, string defPackage)
		{
			var slash = name.IndexOf ('/');
			return slash < 0 ? ResourceTable.GetId (defType, name) : ResourceTable.GetId (name.Substring (0, slash).Split (':').Last (), name.Substring (slash + 1));
		}


		public virtual string GetResourceEntryName (int resid) => (ResourceTable.GetName (resid) ?? throw NotFound (resid)).Split ('/').Last ();


		public Theme NewTheme () => new Theme (this);



		[Register ("android/content/res/Resources$Theme", DoNotGenerateAcw = true)]
		public sealed partial class Theme : Java.Lang.Object
		{
			internal Theme (Resources resources) { Resources = resources; }

			public Resources Resources { get; }

			public TypedArray ObtainStyledAttributes (int [] attrs) => new TypedArray (Resources, null, attrs);
			/// <summary>
			/// The style resource resid is ignored and no attribute set is passed, so every value
			/// is null, unlike Android, which reads the values the style defines.
			/// </summary>
			public TypedArray ObtainStyledAttributes (int resid, int [] attrs) => new TypedArray (Resources, null, attrs);
			/// <summary>
			/// The default style attribute, the default style resource and the theme are ignored,
			/// so only attributes written on the element are found, unlike Android, which falls
			/// back to style and theme values.
			/// </summary>
			public TypedArray ObtainStyledAttributes (IAttributeSet set, int [] attrs, int defStyleAttr, int defStyleRes) => new TypedArray (Resources, set, attrs);

			/// <summary>Theme attributes are not resolved here (no theme is applied): false.</summary>
			public bool ResolveAttribute (int resid, TypedValue outValue, bool resolveRefs) => false;
		}

		[Register ("android/content/res/Resources$NotFoundException", DoNotGenerateAcw = true)]
		public partial class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException () { }
			public NotFoundException (string name) : base (name) { }
		}
	}

	/// <summary>The values a layout element gives for the attributes of a styleable set.</summary>
	[Register ("android/content/res/TypedArray", DoNotGenerateAcw = true)]
	public partial class TypedArray : Java.Lang.Object
	{
		readonly string [] values;

		internal TypedArray (Resources resources, IAttributeSet set, int [] attrs)
		{
			Resources = resources;
			values = new string [attrs?.Length ?? 0];
			for (var i = 0; set != null && i < values.Length; i++) {
				var name = ResourceTable.GetName (attrs [i]);
				if (name == null)
					continue;
				var attr = name.Substring (name.IndexOf ('/') + 1);
				for (var j = 0; j < set.AttributeCount; j++)
					if (set.GetAttributeName (j) == attr)
						values [i] = set.GetAttributeValue (j);
			}
		}

		public Resources Resources { get; }
		public int Length () => values.Length;

		public int GetIndex (int at)
		{
			for (var i = 0; i < values.Length; i++)
				if (values [i] != null && at-- == 0)
					return i;
			return -1;
		}

		string Resolved (int index) => index >= 0 && index < values.Length ? ResourceTable.Resolve (values [index]) : null;

		public bool HasValue (int index) => index >= 0 && index < values.Length && values [index] != null;
		public bool GetBoolean (int index, bool defValue) => bool.TryParse (Resolved (index), out var v) ? v : defValue;
		public int GetInt (int index, int defValue) => int.TryParse (Resolved (index), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defValue;
		public int GetInteger (int index, int defValue) => GetInt (index, defValue);
		public float GetFloat (int index, float defValue) => float.TryParse (Resolved (index), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defValue;
		public float GetDimension (int index, float defValue) => HasValue (index) ? ResourceTable.ParseDimension (values [index], defValue) : defValue;
		public int GetDimensionPixelSize (int index, int defValue) => (int) Math.Round (GetDimension (index, defValue));
		public int GetDimensionPixelOffset (int index, int defValue) => (int) GetDimension (index, defValue);
		public Color GetColor (int index, int defValue) => new Color (HasValue (index) ? ResourceTable.ParseColor (values [index], defValue) : defValue);
		public Color GetColor (int index, Color defValue) => GetColor (index, defValue.ToArgb ());
		public ColorStateList GetColorStateList (int index) => HasValue (index) ? ColorStateList.ValueOf (GetColor (index, 0)) : null;
		public string GetString (int index) => Resolved (index);
		public string GetText (int index) => Resolved (index);
		public Java.Lang.ICharSequence GetTextFormatted (int index) => HasValue (index) ? new Java.Lang.String (Resolved (index)) : null;
		/// <summary>
		/// The base and pbase are not applied, and a value such as "50%" fails the float parse and
		/// gives defValue, unlike Android, which scales the fraction by base or pbase.
		/// </summary>
		public float GetFraction (int index, int @base, int pbase, float defValue) => HasValue (index) ? GetFloat (index, defValue) : defValue;
		public int GetResourceId (int index, int defValue) => HasValue (index) && ResourceTable.ResolveReference (values [index]) is int id && id != 0 ? id : defValue;
		public Drawable GetDrawable (int index) => GetResourceId (index, 0) is int id && id != 0 ? Resources.GetDrawable (id) : null;
		public void Recycle () { }
	}

	[Register ("android/content/res/ColorStateList", DoNotGenerateAcw = true)]
	public partial class ColorStateList : Java.Lang.Object
	{
		public ColorStateList (int [] [] states, int [] colors)
		{
			// The state sets are dropped, so no per-state color can be looked up as with Android's
			// ColorStateList.
			DefaultColor = colors.Length > 0 ? colors [colors.Length - 1] : 0;
		}

		public int DefaultColor { get; }

		public static ColorStateList ValueOf (Color color) => new ColorStateList (new [] { new int [0] }, new [] { color.ToArgb () });

	}

	[Register ("android/content/res/AssetManager", DoNotGenerateAcw = true)]
	public sealed partial class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager App = new AssetManager ();

		AssetManager () { }

		static string Root => global::System.IO.Path.Combine (global::System.IO.Path.GetDirectoryName (ResourceTable.Folder ?? "."), "Assets");

		/// <summary>An asset of the app's Assets folder (beside its Resources folder).</summary>
		public global::System.IO.Stream Open (string fileName)
		{
			var path = global::System.IO.Path.Combine (Root, fileName);
			if (!global::System.IO.File.Exists (path))
				throw new Java.IO.FileNotFoundException (fileName);
			return global::System.IO.File.OpenRead (path);
		}

		public string [] List (string path)
		{
			var dir = global::System.IO.Path.Combine (Root, path);
			return global::System.IO.Directory.Exists (dir) ? global::System.IO.Directory.GetFileSystemEntries (dir).Select (global::System.IO.Path.GetFileName).ToArray () : new string [0];
		}
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}

	[Flags]
	public enum UiMode
	{
		TypeNormal = 1,
		NightNo = 16,
	}

	[Flags]
	public enum ScreenLayout
	{
		SizeLarge = 3,
		SizeXlarge = 4,
		SizeMask = 15,
	}

	[Register ("android/content/res/Configuration", DoNotGenerateAcw = true)]
	public sealed partial class Configuration : Java.Lang.Object
	{
		public Configuration () { }
		/// <summary>
		/// Only Orientation, Locale and FontScale are copied, and the other properties keep their
		/// defaults, unlike Android, whose copy constructor copies every field.
		/// </summary>
		public Configuration (Configuration o) { Orientation = o.Orientation; Locale = o.Locale; FontScale = o.FontScale; }

		public Orientation Orientation { get; set; } = Orientation.Landscape;
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
		public float FontScale { get; set; } = 1;
		public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
		public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeXlarge;
		public int SmallestScreenWidthDp { get; set; } = 1080;
		public int DensityDpi { get; set; } = 160;
		public void SetLocale (Java.Util.Locale locale) => Locale = locale;
	}
}

namespace Android.Util
{
	[Register ("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public DisplayMetrics () { }
		public float Density { get; set; } = 1;
		public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Medium;
		public float ScaledDensity { get; set; } = 1;
		public int WidthPixels { get; set; } = 1920;
		public int HeightPixels { get; set; } = 1080;
		public float Xdpi { get; set; } = 160;
		public float Ydpi { get; set; } = 160;
	}

	public enum DisplayMetricsDensity
	{
		Medium = 160,
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}

	[Register ("android/util/TypedValue", DoNotGenerateAcw = true)]
	public partial class TypedValue : Java.Lang.Object
	{
		public TypedValue () { }

		public int Data { get; set; }
		public int ResourceId { get; set; }
		public DataType Type { get; set; }
		public string String { get; set; }

		/// <summary>A size in pixels.</summary>
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit) {
			case ComplexUnitType.Dip: return value * metrics.Density;
			case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
			case ComplexUnitType.Pt: return value * metrics.Xdpi / 72;
			case ComplexUnitType.In: return value * metrics.Xdpi;
			case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
			default: return value;
			}
		}

		public float Float => BitConverter.ToSingle (BitConverter.GetBytes (Data), 0);
	}

	public enum DataType
	{
		Null = 0,
	}

	public enum LogPriority
	{
		Verbose = 2,
	}

	/// <summary>The system log: lines go to HostEnvironment.LogWriter (none: nowhere, as logcat is unseen).</summary>
	[Register ("android/util/Log", DoNotGenerateAcw = true)]
	public sealed partial class Log : Java.Lang.Object
	{
		static int Write (string level, string tag, string msg, Java.Lang.Throwable tr = null)
		{
			var writer = HostEnvironment.LogWriter;
			if (writer == null)
				return 0;
			var line = level + "/" + tag + ": " + msg + (tr == null ? "" : "\n" + tr);
			lock (writer)
				writer.WriteLine (line);
			return line.Length;
		}

		static string Format (string format, object [] args) => args == null || args.Length == 0 ? format : string.Format (CultureInfo.InvariantCulture, format, args);

		public static int Verbose (string tag, string msg) => Write ("V", tag, msg);
		public static int Verbose (string tag, string format, params object [] args) => Write ("V", tag, Format (format, args));
		public static int Debug (string tag, string msg) => Write ("D", tag, msg);
		public static int Debug (string tag, string format, params object [] args) => Write ("D", tag, Format (format, args));
		public static int Debug (string tag, string msg, Java.Lang.Throwable tr) => Write ("D", tag, msg, tr);
		public static int Info (string tag, string msg) => Write ("I", tag, msg);
		public static int Info (string tag, string format, params object [] args) => Write ("I", tag, Format (format, args));
		public static int Info (string tag, string msg, Java.Lang.Throwable tr) => Write ("I", tag, msg, tr);
		public static int Warn (string tag, string msg) => Write ("W", tag, msg);
		public static int Warn (string tag, string format, params object [] args) => Write ("W", tag, Format (format, args));
		public static int Warn (string tag, string msg, Java.Lang.Throwable tr) => Write ("W", tag, msg, tr);
		public static int Warn (string tag, Java.Lang.Throwable tr) => Write ("W", tag, "", tr);
		public static int Error (string tag, string msg) => Write ("E", tag, msg);
		public static int Error (string tag, string format, params object [] args) => Write ("E", tag, Format (format, args));
		public static int Error (string tag, string msg, Java.Lang.Throwable tr) => Write ("E", tag, msg, tr);
		public static int Wtf (string tag, string msg) => Write ("A", tag, msg);
		public static int Wtf (string tag, string msg, Java.Lang.Throwable tr) => Write ("A", tag, msg, tr);
		public static int WriteLine (LogPriority priority, string tag, string msg) => Write (priority.ToString ().Substring (0, 1), tag, msg);
	}
}
