// Stand-in for java.lang.String.format and java.util.Locale (Mono.Android): a Java format string
// (%s, %d, %f, %.2f, %1$s, %%) filled with .NET values; a locale is a .NET culture.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Java.Lang
{
	static class JavaFormat
	{
		static readonly Regex spec = new Regex (@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([a-zA-Z%])");

		internal static string Format (string format, object [] args)
		{
			var next = 0;
			return spec.Replace (format, m => {
				var conversion = m.Groups [5].Value;
				if (conversion == "%")
					return "%";
				if (conversion == "n")
					return "\n";
				var index = m.Groups [1].Success ? int.Parse (m.Groups [1].Value) - 1 : next++;
				var arg = index < args.Length ? args [index] : null;
				var precision = m.Groups [4].Success ? int.Parse (m.Groups [4].Value) : -1;
				string text;
				switch (conversion) {
				case "d":
					// Only the comma flag is honoured, with invariant grouping; the plus, space,
					// parenthesis and hash flags are parsed and ignored, unlike Java, which
					// applies them and groups by locale.
					text = Convert.ToInt64 (arg, CultureInfo.InvariantCulture).ToString (m.Groups [2].Value.Contains (",") ? "N0" : "D", CultureInfo.InvariantCulture);
					break;
				case "f":
					text = Convert.ToDouble (arg, CultureInfo.InvariantCulture).ToString ("F" + (precision < 0 ? 6 : precision), CultureInfo.InvariantCulture);
					break;
				// Other conversions, such as x or e, print the argument's ToString, so %x gives
				// decimal text where Java gives hexadecimal.
				default:
					text = arg?.ToString () ?? "null";
					break;
				}
				if (m.Groups [3].Success) {
					var width = int.Parse (m.Groups [3].Value);
					text = m.Groups [2].Value.Contains ("-") ? text.PadRight (width) : text.PadLeft (width, m.Groups [2].Value.Contains ("0") ? '0' : ' ');
				}
				return text;
			});
		}
	}

	[Register ("java/lang/NullPointerException", DoNotGenerateAcw = true)]
	public partial class NullPointerException : RuntimeException
	{
		public NullPointerException () { }
		public NullPointerException (string message) : base (message) { }
	}
}

namespace Java.Util
{
	[Register ("java/util/Locale", DoNotGenerateAcw = true)]
	public sealed partial class Locale : Java.Lang.Object
	{
		readonly CultureInfo culture;

		public Locale (string language) : this (language, "") { }

		public Locale (string language, string country)
		{
			Language = language ?? "";
			Country = country ?? "";
			try {
				culture = CultureInfo.GetCultureInfo (Country.Length > 0 ? Language + "-" + Country : Language);
			} catch (CultureNotFoundException) {
				culture = CultureInfo.InvariantCulture;
			}
		}

		public static Locale Default {
			get {
				var c = CultureInfo.CurrentCulture;
				var parts = c.Name.Split ('-');
				return new Locale (parts [0].Length > 0 ? parts [0] : "en", parts.Length > 1 ? parts [1] : "US");
			}
		}

		public static Locale Us => new Locale ("en", "US");
		public static Locale English => new Locale ("en");

		public string Language { get; }
		public string Country { get; }
		public string DisplayName => culture.DisplayName;
		public string DisplayLanguage => culture.TwoLetterISOLanguageName == "iv" ? Language : culture.Parent.DisplayName;
		public string DisplayCountry => Country;
		public string ISO3Language => culture.ThreeLetterISOLanguageName;
		public string ToLanguageTag () => Country.Length > 0 ? Language + "-" + Country : Language;
		public override string ToString () => Country.Length > 0 ? Language + "_" + Country : Language;
		public static Locale ForLanguageTag (string tag) { var p = (tag ?? "").Split ('-', '_'); return new Locale (p [0], p.Length > 1 ? p [1] : ""); }
	}
}
