// Stand-in for Android.Views.LayoutInflater, Window and Android.Util.IAttributeSet (Mono.Android): the view
// tree is made from the layout XML in the resource folder (Android.Runtime.ResourceTable). An element names
// its class: an Android widget by its simple name (TextView, View, WebView ...), any other class by its full
// .NET name or its Java name; "view class=", "merge" and "include" work as on Android. Each view is made with
// its (Context, IAttributeSet) constructor after the inflater's factory, if one is set, had its say.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Util
{
	[Register ("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
	public partial interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }
		string ClassAttribute { get; }
		string IdAttribute { get; }
		string PositionDescription { get; }
		int StyleAttribute { get; }
		string GetAttributeName (int index);
		string GetAttributeValue (int index);
		string GetAttributeValue (string namespaceURI, string name);
		bool GetAttributeBooleanValue (string namespaceURI, string attribute, bool defaultValue);
		int GetAttributeIntValue (string namespaceURI, string attribute, int defaultValue);
		float GetAttributeFloatValue (string namespaceURI, string attribute, float defaultValue);
		int GetAttributeResourceValue (string namespaceURI, string attribute, int defaultValue);
		int GetAttributeResourceValue (int index, int defaultValue);
		int GetAttributeNameResource (int index);
	}

	/// <summary>The attributes of one layout XML element.</summary>
	sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly XElement element;
		readonly XAttribute [] attributes;

		internal XmlAttributeSet (XElement element)
		{
			this.element = element;
			attributes = element.Attributes ().Where (a => !a.IsNamespaceDeclaration).ToArray ();
		}

		/// <summary>
		/// When no attribute has the asked namespace, this falls back to any attribute of that
		/// local name, so an unprefixed or foreign-namespace attribute is also found; Android's
		/// attribute set matches the namespace.
		/// </summary>
		XAttribute Find (string ns, string name)
			=> attributes.FirstOrDefault (a => a.Name.LocalName == name && (ns == null || a.Name.NamespaceName == ns))
				?? attributes.FirstOrDefault (a => a.Name.LocalName == name);

		public int AttributeCount => attributes.Length;
		public string ClassAttribute => (string) element.Attribute ("class");
		public string IdAttribute => GetAttributeValue (Android.Views.LayoutInflater.AndroidNamespace, "id");
		/// <summary>
		/// Gives the element's tag name, unlike Android, which describes the position as the XML
		/// file and line number.
		/// </summary>
		public string PositionDescription => element.Name.LocalName;
		public int StyleAttribute => ResourceTable.ResolveReference ((string) element.Attribute ("style"));
		public string GetAttributeName (int index) => attributes [index].Name.LocalName;
		public string GetAttributeValue (int index) => attributes [index].Value;
		public string GetAttributeValue (string namespaceURI, string name) => Find (namespaceURI, name)?.Value;

		public bool GetAttributeBooleanValue (string namespaceURI, string attribute, bool defaultValue)
			=> bool.TryParse (ResourceTable.Resolve (GetAttributeValue (namespaceURI, attribute)), out var value) ? value : defaultValue;

		public int GetAttributeIntValue (string namespaceURI, string attribute, int defaultValue)
			=> int.TryParse (ResourceTable.Resolve (GetAttributeValue (namespaceURI, attribute)), out var value) ? value : defaultValue;

		public float GetAttributeFloatValue (string namespaceURI, string attribute, float defaultValue)
			=> float.TryParse (ResourceTable.Resolve (GetAttributeValue (namespaceURI, attribute)), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

		public int GetAttributeResourceValue (string namespaceURI, string attribute, int defaultValue)
		{
			var id = ResourceTable.ResolveReference (GetAttributeValue (namespaceURI, attribute));
			return id == 0 ? defaultValue : id;
		}

		public int GetAttributeResourceValue (int index, int defaultValue)
		{
			var id = ResourceTable.ResolveReference (attributes [index].Value);
			return id == 0 ? defaultValue : id;
		}

		public int GetAttributeNameResource (int index)
			=> ResourceTable.GetId (attributes [index].Name.NamespaceName == Android.Views.LayoutInflater.AndroidNamespace ? "android:attr" : "attr", attributes [index].Name.LocalName);
	}
}

namespace Android.Views
{
	[Register ("android/view/LayoutInflater", DoNotGenerateAcw = true)]
	public abstract partial class LayoutInflater : Java.Lang.Object
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

		static readonly string [] widgetPrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit.", "Android.App." };

		protected LayoutInflater (Context context)
		{
			Context = context;
		}

		protected LayoutInflater (LayoutInflater original, Context newContext) : this (newContext)
		{
			Factory = original.Factory;
			Factory2 = original.Factory2;
		}

		protected LayoutInflater (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Context Context { get; }

		public virtual IFactory Factory { get; set; }

		public virtual IFactory2 Factory2 { get; set; }

		public static LayoutInflater FromContext (Context context) => From (context);

		/// <summary>
		/// When the context offers no inflater service, or the context is null, a new
		/// PhoneLayoutInflater is made; Android instead fails with an error that the LayoutInflater
		/// was not found.
		/// </summary>
		public static LayoutInflater From (Context context)
			=> context?.GetSystemService (Context.LayoutInflaterService) as LayoutInflater ?? new PhoneLayoutInflater (context);

		public abstract LayoutInflater CloneInContext (Context newContext);

		[Register ("android/view/LayoutInflater$Factory", "", "Android.Views.LayoutInflater/IFactoryInvoker")]
		public partial interface IFactory : IJavaObject
		{
			View OnCreateView (string name, Context context, IAttributeSet attrs);
		}

		[Register ("android/view/LayoutInflater$Factory2", "", "Android.Views.LayoutInflater/IFactory2Invoker")]
		public partial interface IFactory2 : IFactory
		{
			View OnCreateView (View parent, string name, Context context, IAttributeSet attrs);
		}

		public virtual View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		/// <summary>Makes the view tree of a layout resource; attached to root (and root returned) if attachToRoot.</summary>
		public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var file = ResourceTable.GetFile (resource);
			if (file == null)
				throw new Android.Content.Res.Resources.NotFoundException ("Resource ID #0x" + resource.ToString ("x") + " (" + (ResourceTable.GetName (resource) ?? "unknown") + ") has no layout file");
			return Inflate (XDocument.Load (file).Root, root, attachToRoot);
		}

		View Inflate (XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge") {
				if (root == null || !attachToRoot)
					throw new InflateException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				InflateChildren (element, root);
				return root;
			}
			var attrs = new XmlAttributeSet (element);
			var view = CreateViewFromTag (root, element, attrs);
			var p = root?.GenerateLayoutParams (attrs);
			if (p != null && !attachToRoot)
				view.LayoutParameters = p;
			if (view is ViewGroup group)
				InflateChildren (element, group);
			view.FinishInflate ();
			if (root != null && attachToRoot) {
				root.AddView (view, p ?? view.LayoutParameters);
				return root;
			}
			return view;
		}

		void InflateChildren (XElement element, ViewGroup parent)
		{
			foreach (var child in element.Elements ()) {
				switch (child.Name.LocalName) {
				// These tags are skipped here; Android makes the parent request focus for
				// requestFocus and sets a tag on the parent for tag.
				case "requestFocus":
				case "tag":
					continue;
				case "include":
					var layout = ResourceTable.ResolveReference ((string) child.Attribute ("layout"));
					var file = ResourceTable.GetFile (layout);
					if (file == null)
						throw new InflateException ("You must specify a valid layout reference: " + (string) child.Attribute ("layout"));
					var included = XDocument.Load (file).Root;
					if (included.Name.LocalName == "merge") {
						InflateChildren (included, parent);
						continue;
					}
					// Every android-namespace attribute of the include tag is copied onto the
					// included root, whereas Android applies only its id, visibility and layout
					// parameters.
					foreach (var attribute in child.Attributes ().Where (a => a.Name.NamespaceName == AndroidNamespace))
						included.SetAttributeValue (attribute.Name, attribute.Value);
					Inflate (included, parent, true);
					continue;
				default:
					Inflate (child, parent, true);
					continue;
				}
			}
		}

		View CreateViewFromTag (View parent, XElement element, IAttributeSet attrs)
		{
			var name = element.Name.LocalName;
			if (name == "view")
				name = (string) element.Attribute ("class");
			View view = null;
			if (Factory2 != null)
				view = Factory2.OnCreateView (parent, name, Context, attrs);
			else if (Factory != null)
				view = Factory.OnCreateView (name, Context, attrs);
			return view ?? CreateView (name, null, attrs);
		}

		/// <summary>A view of that class (an Android widget's simple name, or a full .NET or Java class name).</summary>
		public View CreateView (string name, string prefix, IAttributeSet attrs)
		{
			var type = FindViewType (prefix == null ? name : prefix + name);
			if (type == null)
				throw new InflateException ("Binary XML: Error inflating class " + name + ": no such class is loaded");
			var withAttrs = type.GetConstructor (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new [] { typeof (Context), typeof (IAttributeSet) }, null);
			try {
				if (withAttrs != null)
					return (View) withAttrs.Invoke (new object [] { Context, attrs });
				// A view class without a (Context, IAttributeSet) constructor is made from its
				// Context constructor and never sees the attributes; Android requires the
				// two-argument constructor and fails without it.
				return (View) Activator.CreateInstance (type, Context);
			} catch (TargetInvocationException e) {
				throw new InflateException ("Binary XML: Error inflating class " + name, e.InnerException);
			}
		}

		static Type FindViewType (string name)
		{
			if (name.IndexOf ('.') < 0)
				foreach (var prefix in widgetPrefixes) {
					var widget = typeof (View).Assembly.GetType (prefix + name);
					if (widget != null)
						return widget;
				}
			return HostEnvironment.FindType (name);
		}
	}

	/// <summary>The inflater a context gives.</summary>
	sealed class PhoneLayoutInflater : LayoutInflater
	{
		internal PhoneLayoutInflater (Context context) : base (context) { }

		PhoneLayoutInflater (LayoutInflater original, Context newContext) : base (original, newContext) { }

		public override LayoutInflater CloneInContext (Context newContext) => new PhoneLayoutInflater (this, newContext);
	}

	[Register ("android/view/InflateException", DoNotGenerateAcw = true)]
	public partial class InflateException : Java.Lang.RuntimeException
	{
		public InflateException (string message) : base (message) { }
		public InflateException (string message, Java.Lang.Throwable cause) : base (message, cause) { }
		public InflateException (string message, System.Exception cause) : base (message + ": " + cause?.Message) { }
	}

	[Flags]
	public enum WindowManagerFlags
	{
		DimBehind = 2,
		NotFocusable = 8,
		NotTouchable = 16,
		KeepScreenOn = 128,
		Fullscreen = 1024,
	}

	[Flags]
	public enum SoftInput
	{
		StateHidden = 2,
		StateAlwaysHidden = 3,
		AdjustResize = 16,
		AdjustNothing = 48,
	}

	/// <summary>An activity's or dialog's window: a decor view holding the content frame (android:id/content).</summary>
	[Register ("android/view/Window", DoNotGenerateAcw = true)]
	public abstract partial class Window : Java.Lang.Object
	{
		ViewGroup decorView;
		Android.Widget.FrameLayout contentParent;

		protected Window (Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public virtual LayoutInflater LayoutInflater => LayoutInflater.From (Context);

		public virtual View DecorView {
			get {
				if (decorView == null) {
					decorView = new Android.Widget.FrameLayout (Context) { LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
					contentParent = new Android.Widget.FrameLayout (Context) { Id = Android.Resource.Id.Content };
					decorView.AddView (contentParent, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
				}
				return decorView;
			}
		}

		internal ViewGroup ContentParent {
			get {
				_ = DecorView;
				return contentParent;
			}
		}

		/// <summary>
		/// Always null here; Android returns the view in the window that has focus.
		/// </summary>
		public virtual View CurrentFocus => null;

		public virtual WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams ();

		public virtual void SetContentView (int layoutResID)
		{
			ContentParent.RemoveAllViews ();
			LayoutInflater.Inflate (layoutResID, ContentParent, true);
		}

		public virtual void SetContentView (View view) => SetContentView (view, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

		public virtual void SetContentView (View view, ViewGroup.LayoutParams @params)
		{
			ContentParent.RemoveAllViews ();
			ContentParent.AddView (view, @params);
		}

		public virtual void AddContentView (View view, ViewGroup.LayoutParams @params) => ContentParent.AddView (view, @params);

		public virtual View FindViewById (int id) => DecorView.FindViewById (id);

		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;

		public virtual void AddFlags (WindowManagerFlags flags) => Attributes.Flags |= flags;

		public virtual void ClearFlags (WindowManagerFlags flags) => Attributes.Flags &= ~flags;

		public virtual void SetFlags (WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);

		public virtual void SetSoftInputMode (SoftInput mode) => Attributes.SoftInputMode = mode;

		public virtual void SetLayout (int width, int height)
		{
			Attributes.Width = width;
			Attributes.Height = height;
		}

		public virtual void SetGravity (GravityFlags gravity) => Attributes.Gravity = gravity;

		/// <summary>
		/// Ignored in this stub; Android sets the window's background to the drawable.
		/// </summary>
		public virtual void SetBackgroundDrawable (Android.Graphics.Drawables.Drawable drawable) { }

		/// <summary>
		/// Also ignored; Android sets the background from the drawable resource.
		/// </summary>
		public virtual void SetBackgroundDrawableResource (int resId) { }

		public virtual void SetDimAmount (float amount) => Attributes.DimAmount = amount;

		public virtual void SetStatusBarColor (Android.Graphics.Color color) => StatusBarColor = color;
		public virtual Android.Graphics.Color StatusBarColor { get; set; }
		public virtual Android.Graphics.Color NavigationBarColor { get; set; }

		public virtual void SetNavigationBarColor (Android.Graphics.Color color) => NavigationBarColor = color;

		/// <summary>
		/// Ignored: Attributes.WindowAnimations stays unchanged, whereas Android stores the style
		/// resource there.
		/// </summary>
		public virtual void SetWindowAnimations (int resId) { }

		/// <summary>
		/// Always true and never throws here; Android reports whether the feature is supported and
		/// throws when called after content has been added.
		/// </summary>
		public virtual bool RequestFeature (WindowFeatures featureId) => true;
	}

	public enum WindowFeatures
	{
		NoTitle = 1,
	}

	public enum WindowRotationAnimation
	{
		Rotate = 0,
	}

	sealed class PhoneWindow : Window
	{
		internal PhoneWindow (Context context) : base (context) { }
	}

	[Register ("android/view/WindowManager$LayoutParams", DoNotGenerateAcw = true)]
	public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams () : base (MatchParent, MatchParent) { }

		public WindowManagerFlags Flags { get; set; }
		public SoftInput SoftInputMode { get; set; }
		public GravityFlags Gravity { get; set; }
		public float DimAmount { get; set; } = 1;
		public float Alpha { get; set; } = 1;
		public float ScreenBrightness { get; set; } = -1;
		public int X { get; set; }
		public int Y { get; set; }
		public int WindowAnimations { get; set; }
		public WindowRotationAnimation RotationAnimation { get; set; }
	}
}

namespace Android
{
	/// <summary>The framework's own resource ids (android.R).</summary>
	public sealed partial class Resource
	{
		public sealed partial class Id
		{
			public const int Button1 = 16908313;
			public const int Button2 = 16908314;
			public const int Button3 = 16908315;
			public const int Content = 16908290;
			public const int Custom = 16908331;
			public const int Empty = 16908292;
			public const int Home = 16908332;
			public const int Icon = 16908294;
			public const int List = 16908298;
			public const int Message = 16908299;
			public const int Progress = 16908301;
			public const int Text1 = 16908308;
			public const int Title = 16908310;
		}
	}
}
