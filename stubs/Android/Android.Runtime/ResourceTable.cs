// Stand-in for Android's resource table (the packaged resources.arsc and res/ folder): resource ids by type
// and name (from aapt's R.txt, which the host loads) and the resource files in a Xamarin Resources folder
// (layout/*.xml, values/*.xml, raw/*) that the host points at. Values are read from values/*.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Runtime
{
	public static class ResourceTable
	{
		static readonly object gate = new object ();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int> ();
		static readonly Dictionary<int, string> names = new Dictionary<int, string> ();
		static Dictionary<string, XElement> values;
		static string folder;
		static int nextId = 0x7f7f0000;

		/// <summary>The resource folder (holding layout/, values/, raw/ ...).</summary>
		public static string Folder {
			get => folder;
			set { lock (gate) { folder = value; values = null; } }
		}

		/// <summary>Loads the ids of an aapt R.txt ("int type name 0x7f..." lines).</summary>
		public static void LoadSymbols (string rTxtPath)
		{
			foreach (var line in File.ReadLines (rTxtPath)) {
				var parts = line.Split (new [] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 4 && parts [0] == "int" && parts [1] != "styleable")
					Register (parts [1], parts [2], Convert.ToInt32 (parts [3], 16));
			}
		}

		public static void Register (string type, string name, int id)
		{
			lock (gate) {
				ids [type + "/" + name] = id;
				names [id] = type + "/" + name;
			}
		}

		/// <summary>The id of type/name ("android:id/content" for the framework's); 0 when unknown.</summary>
		public static int GetId (string type, string name)
		{
			lock (gate)
				return ids.TryGetValue (type + "/" + name, out var id) ? id : 0;
		}

		/// <summary>The id of type/name, given a new one when none was registered ("@+id/x").</summary>
		internal static int GetOrAddId (string type, string name)
		{
			lock (gate) {
				if (!ids.TryGetValue (type + "/" + name, out var id))
					Register (type, name, id = nextId++);
				return id;
			}
		}

		/// <summary>"type/name" of an id, or null.</summary>
		public static string GetName (int id)
		{
			lock (gate)
				return names.TryGetValue (id, out var name) ? name : null;
		}

		/// <summary>The id a reference names ("@+id/x", "@id/x", "@layout/x", "@android:id/x", "?attr/x"), 0 if none.</summary>
		public static int ResolveReference (string reference)
		{
			if (string.IsNullOrEmpty (reference) || (reference [0] != '@' && reference [0] != '?'))
				return 0;
			var add = reference.StartsWith ("@+", StringComparison.Ordinal);
			var body = reference.Substring (add ? 2 : 1);
			var slash = body.IndexOf ('/');
			if (slash < 0)
				return 0;
			var type = body.Substring (0, slash);
			var name = body.Substring (slash + 1);
			if (type.StartsWith ("android:", StringComparison.Ordinal) && name.Length > 0 && !add)
				return GetOrAddId (type, name);
			return add || type == "id" ? GetOrAddId (type, name) : GetId (type, name);
		}

		/// <summary>The file of a file resource (layout, raw, xml, anim ...) by id, or null.</summary>
		public static string GetFile (int id)
		{
			var name = GetName (id);
			if (name == null || Folder == null)
				return null;
			var slash = name.IndexOf ('/');
			var dir = Path.Combine (Folder, name.Substring (0, slash));
			if (!Directory.Exists (dir))
				return null;
			return Directory.EnumerateFiles (dir, name.Substring (slash + 1) + ".*").FirstOrDefault ();
		}

		/// <summary>The values/*.xml element of a value resource by id (color, dimen, string, integer, bool ...), or null.</summary>
		internal static XElement GetValueElement (int id)
		{
			var name = GetName (id);
			if (name == null)
				return null;
			lock (gate) {
				if (values == null) {
					values = new Dictionary<string, XElement> ();
					var dir = Folder == null ? null : Path.Combine (Folder, "values");
					if (dir != null && Directory.Exists (dir))
						foreach (var file in Directory.EnumerateFiles (dir, "*.xml"))
							foreach (var element in XDocument.Load (file).Root.Elements ()) {
								var type = element.Name.LocalName == "item" ? (string) element.Attribute ("type") : element.Name.LocalName;
								type = type == "string-array" || type == "integer-array" ? "array" : type;
								var n = (string) element.Attribute ("name");
								if (type != null && n != null)
									values [type + "/" + n.Replace ('.', '_')] = element;
							}
				}
				return values.TryGetValue (name, out var found) ? found : null;
			}
		}

		/// <summary>The text of a value resource, references followed; null when none.</summary>
		internal static string GetValue (int id)
		{
			for (var depth = 0; depth < 10; depth++) {
				var value = GetValueElement (id)?.Value?.Trim ();
				if (value == null || !value.StartsWith ("@", StringComparison.Ordinal))
					return value;
				id = ResolveReference (value);
			}
			return null;
		}

		/// <summary>A value as written in XML ("12dp", "#ff0000", "@dimen/x", "true") made plain: references followed.</summary>
		internal static string Resolve (string value)
		{
			if (value != null && value.StartsWith ("@", StringComparison.Ordinal) && !value.StartsWith ("@+", StringComparison.Ordinal)) {
				var id = ResolveReference (value);
				var resolved = id == 0 ? null : GetValue (id);
				return resolved ?? value;
			}
			return value;
		}

		/// <summary>A dimension in pixels (density 1: a dp or sp is a pixel).</summary>
		internal static float ParseDimension (string value, float defaultValue = 0)
		{
			value = Resolve (value);
			if (string.IsNullOrEmpty (value))
				return defaultValue;
			var end = value.Length;
			while (end > 0 && char.IsLetter (value [end - 1]))
				end--;
			return float.TryParse (value.Substring (0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;
		}

		/// <summary>A color "#rgb", "#argb", "#rrggbb" or "#aarrggbb" as ARGB.</summary>
		internal static int ParseColor (string value, int defaultValue = 0)
		{
			value = Resolve (value);
			if (string.IsNullOrEmpty (value) || value [0] != '#')
				return defaultValue;
			var hex = value.Substring (1);
			if (hex.Length <= 4)
				hex = string.Concat (hex.Select (c => new string (c, 2)));
			if (hex.Length == 6)
				hex = "ff" + hex;
			return int.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb) ? argb : defaultValue;
		}
	}
}
