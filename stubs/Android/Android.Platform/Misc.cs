// Stand-in for smaller Mono.Android pieces the views and activities use: keys, menus, the window manager,
// input-method actions, audio streams, cursors, and shared preferences (files shared_prefs/NAME.xml
// under the host's data folder, in Android's own format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Views
{
	public enum Keycode
	{
		Back = 4,
		Enter = 66,
	}

	public enum KeyEventActions
	{
		Down = 0,
	}

	[Register ("android/view/KeyEvent", DoNotGenerateAcw = true)]
	public partial class KeyEvent : InputEvent
	{
		public KeyEvent (KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public int RepeatCount { get; set; }
		/// <summary>
		/// Reads the current uptime on every access, unlike Android, where it is fixed at the time
		/// the event happened.
		/// </summary>
		public long EventTime => Android.OS.SystemClock.UptimeMillis ();
	}

	[Register ("android/view/InputEvent", DoNotGenerateAcw = true)]
	public abstract partial class InputEvent : Java.Lang.Object
	{
		protected InputEvent () { }
	}

	[Register ("android/view/MenuItem", "", "Android.Views.IMenuItemInvoker")]
	public partial interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		bool IsVisible { get; }
		IMenuItem SetVisible (bool visible);
		IMenuItem SetEnabled (bool enabled);
		IMenuItem SetTitle (string title);
	}

	/// <summary>An item of a menu: its id, title, shown and enabled state.</summary>
	public sealed class SimpleMenuItem : Java.Lang.Object, IMenuItem
	{
		public SimpleMenuItem (int itemId, string title)
		{
			ItemId = itemId;
			Title = title;
		}

		public int ItemId { get; }
		public string Title { get; private set; }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public IMenuItem SetVisible (bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetEnabled (bool enabled) { IsEnabled = enabled; return this; }
		public IMenuItem SetTitle (string title) { Title = title; return this; }
	}

	[Register ("android/view/Menu", "", "Android.Views.IMenuInvoker")]
	public partial interface IMenu : IJavaObject
	{
		int Size ();
		IMenuItem GetItem (int index);
		IMenuItem FindItem (int id);
		void Clear ();
		IMenuItem Add (int groupId, int itemId, int order, string title);
	}

	[Register ("android/view/MenuInflater", DoNotGenerateAcw = true)]
	public partial class MenuInflater : Java.Lang.Object
	{
		public MenuInflater (Android.Content.Context context) { }

		/// <summary>Adds the items of the menu resource (its XML file's &lt;item&gt;s: id and title) to the menu.</summary>
		public virtual void Inflate (int menuRes, IMenu menu)
		{
			var file = Android.Runtime.ResourceTable.GetFile (menuRes);
			// A missing menu file leaves the menu unchanged here; Android throws a
			// resource-not-found error.
			if (file == null)
				return;
			XNamespace android = LayoutInflater.AndroidNamespace;
			var order = 0;
			// Descendants also yields items nested in submenus, so they land in this one menu with
			// group 0; Android builds submenus.
			foreach (var item in System.Xml.Linq.XDocument.Load (file).Root.Descendants ("item"))
				menu.Add (0, Android.Runtime.ResourceTable.ResolveReference ((string) item.Attribute (android + "id")), order++, (string) item.Attribute (android + "title"));
		}
	}

	[Register ("android/view/WindowManager", "", "Android.Views.IWindowManagerInvoker")]
	public partial interface IWindowManager : IViewManager
	{
		Display DefaultDisplay { get; }
	}

	/// <summary>The window manager: one display; views added are kept as top-level windows (nothing shows).</summary>
	sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManagerImpl Instance = new WindowManagerImpl ();
		readonly List<View> windows = new List<View> ();

		public Display DefaultDisplay { get; } = new Display ();

		public void AddView (View view, ViewGroup.LayoutParams @params)
		{
			view.LayoutParameters = @params;
			lock (windows)
				windows.Add (view);
			view.DispatchAttachedToWindow ();
		}

		/// <summary>
		/// Removing a view that was never added still dispatches the detach here; Android throws
		/// because the view is not attached to the window manager.
		/// </summary>
		public void RemoveView (View view)
		{
			lock (windows)
				windows.Remove (view);
			view.DispatchDetachedFromWindow ();
		}

		public void UpdateViewLayout (View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;
	}

	[Register ("android/view/Display", DoNotGenerateAcw = true)]
	public sealed partial class Display : Java.Lang.Object
	{
		internal Display () { }

		/// <summary>
		/// Fixed sizes and rotation in this stub; Android reports the actual display.
		/// </summary>
		public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
		public int Width => 1920;
		public int Height => 1080;

		/// <summary>
		/// Only the pixel sizes are set and the density fields of outMetrics are left as they were;
		/// GetRealMetrics gives the same sizes, unlike Android, where it includes system decoration
		/// areas.
		/// </summary>
		public void GetMetrics (Android.Util.DisplayMetrics outMetrics) { outMetrics.WidthPixels = Width; outMetrics.HeightPixels = Height; }
		public void GetRealMetrics (Android.Util.DisplayMetrics outMetrics) => GetMetrics (outMetrics);
		public void GetSize (Android.Graphics.Point outSize) { outSize.X = Width; outSize.Y = Height; }
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
	}
}

namespace Android.Graphics
{
	[Register ("android/graphics/Point", DoNotGenerateAcw = true)]
	public partial class Point : Java.Lang.Object
	{
		public Point () { }
		public Point (int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ImeAction
	{
		Go = 2,
		Search = 3,
		Next = 5,
		Done = 6,
	}
}

namespace Android.Media
{
	public enum Stream
	{
		Music = 3,
	}
}

namespace Android.Database
{
	[Register ("android/database/Cursor", "", "Android.Database.ICursorInvoker")]
	public partial interface ICursor : IJavaObject, IDisposable
	{
		int Count { get; }
		bool MoveToFirst ();
		bool MoveToNext ();
		int GetColumnIndex (string columnName);
		string GetString (int columnIndex);
		int GetInt (int columnIndex);
		long GetLong (int columnIndex);
		void Close ();
	}

	[Register ("android/database/DataSetObserver", DoNotGenerateAcw = true)]
	public abstract partial class DataSetObserver : Java.Lang.Object
	{
		protected DataSetObserver () { }
		public virtual void OnChanged () { }
		public virtual void OnInvalidated () { }
	}
}

namespace Android.Content
{
	[Register ("android/content/SharedPreferences", "", "Android.Content.ISharedPreferencesInvoker")]
	public partial interface ISharedPreferences : IJavaObject
	{
		IDictionary<string, object> All { get; }
		bool Contains (string key);
		ISharedPreferencesEditor Edit ();
		bool GetBoolean (string key, bool defValue);
		float GetFloat (string key, float defValue);
		int GetInt (string key, int defValue);
		long GetLong (string key, long defValue);
		string GetString (string key, string defValue);
		ICollection<string> GetStringSet (string key, ICollection<string> defValues);
		void RegisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	[Register ("android/content/SharedPreferences$Editor", "", "Android.Content.ISharedPreferencesEditorInvoker")]
	public partial interface ISharedPreferencesEditor : IJavaObject
	{
		void Apply ();
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor PutFloat (string key, float value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values);
		ISharedPreferencesEditor Remove (string key);
	}

	[Register ("android/content/SharedPreferences$OnSharedPreferenceChangeListener", "", "Android.Content.ISharedPreferencesOnSharedPreferenceChangeListenerInvoker")]
	public partial interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
	{
		void OnSharedPreferenceChanged (ISharedPreferences sharedPreferences, string key);
	}

	/// <summary>One preferences file, loaded once and shared by every caller of its name.</summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> byPath = new Dictionary<string, SharedPreferences> ();

		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener> ();

		SharedPreferences (string path)
		{
			this.path = path;
			if (!System.IO.File.Exists (path))
				return;
			foreach (var e in XDocument.Load (path).Root.Elements ()) {
				var key = (string) e.Attribute ("name");
				var value = (string) e.Attribute ("value");
				switch (e.Name.LocalName) {
				case "string": values [key] = e.Value; break;
				case "int": values [key] = int.Parse (value, CultureInfo.InvariantCulture); break;
				case "long": values [key] = long.Parse (value, CultureInfo.InvariantCulture); break;
				case "float": values [key] = float.Parse (value, CultureInfo.InvariantCulture); break;
				case "boolean": values [key] = bool.Parse (value); break;
				case "set": values [key] = e.Elements ("string").Select (s => s.Value).ToList (); break;
				}
			}
		}

		internal static SharedPreferences Get (string name)
		{
			var path = Path.Combine (Android.Runtime.HostEnvironment.Folder ("shared_prefs"), (name ?? "null") + ".xml");
			lock (byPath) {
				if (!byPath.TryGetValue (path, out var prefs))
					byPath [path] = prefs = new SharedPreferences (path);
				return prefs;
			}
		}

		/// <summary>
		/// A stored value of another type gives defValue here, where Android throws a
		/// ClassCastException.
		/// </summary>
		T Get<T> (string key, T defValue)
		{
			lock (values)
				return key != null && values.TryGetValue (key, out var value) && value is T typed ? typed : defValue;
		}

		public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object> (values); } }
		public bool Contains (string key) { lock (values) return key != null && values.ContainsKey (key); }
		public bool GetBoolean (string key, bool defValue) => Get (key, defValue);
		public float GetFloat (string key, float defValue) => Get (key, defValue);
		public int GetInt (string key, int defValue) => Get (key, defValue);
		public long GetLong (string key, long defValue) => Get (key, defValue);
		public string GetString (string key, string defValue) => Get (key, defValue);
		public ICollection<string> GetStringSet (string key, ICollection<string> defValues) => Get<List<string>> (key, null)?.ToList () ?? defValues;
		public ISharedPreferencesEditor Edit () => new Editor (this);
		/// <summary>
		/// Listeners are held strongly here; Android keeps them only weakly, so an unreferenced
		/// listener can be collected there.
		/// </summary>
		public void RegisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Add (listener); }
		public void UnregisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Remove (listener); }

		void Write (bool clear, Dictionary<string, object> changes)
		{
			List<string> changed;
			lock (values) {
				if (clear)
					values.Clear ();
				foreach (var change in changes)
					if (change.Value == null)
						values.Remove (change.Key);
					else
						values [change.Key] = change.Value;
				changed = changes.Keys.ToList ();
				var map = new XElement ("map", values.Select (pair => {
					switch (pair.Value) {
					case string s: return new XElement ("string", new XAttribute ("name", pair.Key), s);
					case int i: return new XElement ("int", new XAttribute ("name", pair.Key), new XAttribute ("value", i.ToString (CultureInfo.InvariantCulture)));
					case long l: return new XElement ("long", new XAttribute ("name", pair.Key), new XAttribute ("value", l.ToString (CultureInfo.InvariantCulture)));
					case float f: return new XElement ("float", new XAttribute ("name", pair.Key), new XAttribute ("value", f.ToString ("R", CultureInfo.InvariantCulture)));
					case bool b: return new XElement ("boolean", new XAttribute ("name", pair.Key), new XAttribute ("value", b ? "true" : "false"));
					default: return new XElement ("set", new XAttribute ("name", pair.Key), ((IEnumerable<string>) pair.Value).Select (s => new XElement ("string", s)));
					}
				}));
				var temp = path + ".tmp";
				new XDocument (new XDeclaration ("1.0", "utf-8", "yes"), map).Save (temp);
				if (System.IO.File.Exists (path))
					System.IO.File.Delete (path);
				System.IO.File.Move (temp, path);
			}
			ISharedPreferencesOnSharedPreferenceChangeListener [] targets;
			lock (listeners)
				targets = listeners.ToArray ();
			// Every key the editor touched is reported, even when its value did not change;
			// Android reports only keys whose value changed.
			foreach (var key in changed)
				foreach (var listener in targets)
					listener.OnSharedPreferenceChanged (this, key);
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object> ();
			bool clear;

			public Editor (SharedPreferences prefs) { this.prefs = prefs; }

			ISharedPreferencesEditor Put (string key, object value) { changes [key] = value; return this; }

			public ISharedPreferencesEditor PutBoolean (string key, bool value) => Put (key, value);
			public ISharedPreferencesEditor PutFloat (string key, float value) => Put (key, value);
			public ISharedPreferencesEditor PutInt (string key, int value) => Put (key, value);
			public ISharedPreferencesEditor PutLong (string key, long value) => Put (key, value);
			public ISharedPreferencesEditor PutString (string key, string value) => Put (key, value);
			public ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values) => Put (key, values?.ToList ());
			public ISharedPreferencesEditor Remove (string key) => Put (key, null);
			public ISharedPreferencesEditor Clear () { clear = true; return this; }

			public bool Commit ()
			{
				prefs.Write (clear, changes);
				// Returns true unconditionally; a failed write throws instead of giving false as
				// on Android.
				return true;
			}

			/// <summary>
			/// Writes to disk synchronously, unlike Android, whose apply writes in the background.
			/// </summary>
			public void Apply () => Commit ();
		}
	}
}

namespace Android.Preferences
{
	[Register ("android/preference/PreferenceManager", DoNotGenerateAcw = true)]
	public partial class PreferenceManager : Java.Lang.Object
	{
		PreferenceManager () { }

		public static Android.Content.ISharedPreferences GetDefaultSharedPreferences (Android.Content.Context context)
			=> context.GetSharedPreferences (context.PackageName + "_preferences", Android.Content.FileCreationMode.Private);
	}
}
