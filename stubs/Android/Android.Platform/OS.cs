// Stand-in for the Android platform types the bindings name (Mono.Android): Android.OS, Android.Net,
// Android.Graphics, Android.Media, Android.Util, Android.Bluetooth.LE.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>A thread's message loop. The main looper's queue is pumped by the host (HostEnvironment.PumpMainLoop).</summary>
	[Register ("android/os/Looper", DoNotGenerateAcw = true)]
	public sealed partial class Looper : Java.Lang.Object
	{
		static Looper mainLooper;
		[ThreadStatic] static Looper threadLooper;

		readonly System.Threading.Thread thread;

		Looper ()
		{
			thread = System.Threading.Thread.CurrentThread;
		}

		internal Looper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal MessageQueue Queue { get; } = new MessageQueue ();

		/// <summary>The main thread's looper (made on first use if the host did not prepare it).</summary>
		public static Looper MainLooper {
			get {
				if (mainLooper == null)
					System.Threading.Interlocked.CompareExchange (ref mainLooper, new Looper (), null);
				return mainLooper;
			}
		}

		public static Looper MyLooper () => threadLooper ?? (mainLooper != null && mainLooper.thread == System.Threading.Thread.CurrentThread ? mainLooper : null);

		public static void Prepare ()
		{
			if (threadLooper != null)
				throw new Java.Lang.RuntimeException ("Only one Looper may be created per thread");
			threadLooper = new Looper ();
		}

		public static void PrepareMainLooper ()
		{
			// PrepareMainLooper replaces any earlier main looper without a check, where Android
			// throws IllegalStateException when the main looper has already been prepared.
			mainLooper = threadLooper = new Looper ();
		}

		/// <summary>Runs this thread's loop until Quit.</summary>
		public static void Loop () => MyLooper ()?.Queue.RunUntilQuit ();

		public bool IsCurrentThread => thread == System.Threading.Thread.CurrentThread;

		public void Quit () => Queue.Quit ();

	}

	/// <summary>The messages posted to a looper, in order of due time (then of posting).</summary>
	internal sealed class MessageQueue
	{
		sealed class Entry
		{
			public long Due;
			public long Seq;
			public Action Run;
			public object Token;
			public Handler Handler;
			public Delegate Callback;
		}

		readonly List<Entry> entries = new List<Entry> ();
		readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew ();
		long seq;
		bool quit;

		internal long Now => clock.ElapsedMilliseconds;

		internal void Enqueue (Handler handler, long delayMillis, Action run, Delegate callback, object token)
		{
			lock (entries) {
				var entry = new Entry { Due = Now + System.Math.Max (0, delayMillis), Seq = seq++, Run = run, Token = token, Handler = handler, Callback = callback };
				var index = entries.FindIndex (e => e.Due > entry.Due);
				if (index < 0)
					entries.Add (entry);
				else
					entries.Insert (index, entry);
				System.Threading.Monitor.PulseAll (entries);
			}
		}

		internal void Remove (Handler handler, Delegate callback, object token)
		{
			lock (entries)
				entries.RemoveAll (e => e.Handler == handler && (callback == null || Equals (e.Callback, callback)) && (token == null || Equals (e.Token, token)));
		}

		internal void RemoveWhat (Handler handler, int what)
			=> Remove (handler, null, null, e => e.Token is Message m && m.What == what);

		void Remove (Handler handler, Delegate callback, object token, Predicate<Entry> match)
		{
			lock (entries)
				entries.RemoveAll (e => e.Handler == handler && match (e));
		}

		internal bool Has (Handler handler, int what)
		{
			lock (entries)
				return entries.Exists (e => e.Handler == handler && e.Token is Message m && m.What == what);
		}

		/// <summary>Runs each message when it is due, until the duration has passed (zero: only those due now); a loop kept
		/// busy past it (a message posting the next at once, as a looping animation does here) leaves the rest to the next call.</summary>
		internal int RunDue (TimeSpan duration)
		{
			var end = Now + (long) duration.TotalMilliseconds;
			var ran = 0;
			while (true) {
				Entry next = null;
				lock (entries) {
					var now = Now;
					if (entries.Count > 0 && entries [0].Due <= now && (now < end || duration <= TimeSpan.Zero)) {
						next = entries [0];
						entries.RemoveAt (0);
					} else if (now >= end) {
						return ran;
					} else {
						var wait = entries.Count > 0 ? System.Math.Min (entries [0].Due, end) - now : end - now;
						System.Threading.Monitor.Wait (entries, (int) System.Math.Max (1, wait));
						continue;
					}
				}
				next.Run ();
				ran++;
			}
		}

		internal void RunUntilQuit ()
		{
			while (!quit)
				RunDue (TimeSpan.FromMilliseconds (50));
		}

		internal void Quit ()
		{
			quit = true;
			lock (entries)
				entries.Clear ();
		}
	}

	[Register ("android/os/Handler", DoNotGenerateAcw = true)]
	public partial class Handler : Java.Lang.Object
	{
		readonly Action<Message> handleMessage;
		readonly ICallback callback;

		/// <summary>
		/// With no looper on the calling thread this falls back to the main looper, where Android's
		/// parameterless Handler constructor throws a RuntimeException asking for Looper.prepare.
		/// </summary>
		public Handler () : this (Looper.MyLooper () ?? Looper.MainLooper) { }
		public Handler (Looper looper) { Looper = looper ?? Looper.MainLooper; }
		public Handler (Action<Message> handler) : this () { handleMessage = handler; }
		public Handler (Looper looper, ICallback callback) : this (looper) { this.callback = callback; }
		public Handler (ICallback callback) : this () { this.callback = callback; }
		protected Handler (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { Looper = Looper.MainLooper; }

		public Looper Looper { get; }

		[Register ("android/os/Handler$Callback", "", "Android.OS.Handler/ICallbackInvoker")]
		public partial interface ICallback : IJavaObject
		{
			bool HandleMessage (Message msg);
		}

		public virtual void HandleMessage (Message msg) => handleMessage?.Invoke (msg);

		/// <summary>
		/// Posted actions and runnables run straight from the queue and never pass through here,
		/// whereas Android dispatches them through this method too, so an override sees only sent
		/// messages.
		/// </summary>
		public virtual void DispatchMessage (Message msg)
		{
			if (callback != null && callback.HandleMessage (msg))
				return;
			HandleMessage (msg);
		}

		public bool Post (Action action) => PostDelayed (action, 0);
		public bool Post (Java.Lang.IRunnable r) => PostDelayed (r, 0);

		/// <summary>
		/// Gives true even after the looper has quit, and the queue still takes the entry; Android
		/// returns false for a post to a quitting looper.
		/// </summary>
		public bool PostDelayed (Action action, long delayMillis)
		{
			Looper.Queue.Enqueue (this, delayMillis, action, action, null);
			return true;
		}

		public bool PostDelayed (Java.Lang.IRunnable r, long delayMillis)
		{
			Looper.Queue.Enqueue (this, delayMillis, r.Run, null, r);
			return true;
		}


		public void RemoveCallbacks (Action action) => Looper.Queue.Remove (this, action, null);
		public void RemoveCallbacks (Java.Lang.IRunnable r) => Looper.Queue.Remove (this, null, r);
		/// <summary>
		/// A non-null token here matches only a runnable or message that was itself posted, not, as
		/// in Android, the messages whose Obj is that token.
		/// </summary>
		public void RemoveCallbacksAndMessages (Java.Lang.Object token) => Looper.Queue.Remove (this, null, token);
		public void RemoveMessages (int what) => Looper.Queue.RemoveWhat (this, what);
		public bool HasMessages (int what) => Looper.Queue.Has (this, what);

		public Message ObtainMessage () => new Message { Target = this };
		public Message ObtainMessage (int what) => new Message { Target = this, What = what };
		public Message ObtainMessage (int what, Java.Lang.Object obj) => new Message { Target = this, What = what, Obj = obj };
		public Message ObtainMessage (int what, int arg1, int arg2) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2 };
		public Message ObtainMessage (int what, int arg1, int arg2, Java.Lang.Object obj) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2, Obj = obj };

		public bool SendMessage (Message msg) => SendMessageDelayed (msg, 0);
		public bool SendEmptyMessage (int what) => SendMessage (ObtainMessage (what));
		public bool SendEmptyMessageDelayed (int what, long delayMillis) => SendMessageDelayed (ObtainMessage (what), delayMillis);

		public bool SendMessageDelayed (Message msg, long delayMillis)
		{
			msg.Target = this;
			Looper.Queue.Enqueue (this, delayMillis, () => DispatchMessage (msg), null, msg);
			return true;
		}
	}

	[Register ("android/os/Message", DoNotGenerateAcw = true)]
	public sealed partial class Message : Java.Lang.Object
	{
		public Message () { }
		internal Message (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int What { get; set; }
		public int Arg1 { get; set; }
		public int Arg2 { get; set; }
		public Java.Lang.Object Obj { get; set; }
		public Bundle Data { get; set; } = new Bundle ();
		public Handler Target { get; set; }
		public Messenger ReplyTo { get; set; }

		public static Message Obtain () => new Message ();
		public static Message Obtain (Handler h) => new Message { Target = h };
		public static Message Obtain (Handler h, int what) => new Message { Target = h, What = what };
		public static Message Obtain (Handler h, int what, Java.Lang.Object obj) => new Message { Target = h, What = what, Obj = obj };
		public static Message Obtain (Handler h, int what, int arg1, int arg2) => new Message { Target = h, What = what, Arg1 = arg1, Arg2 = arg2 };
		/// <summary>
		/// Leaves the message as it is, where Android clears its fields and returns it to a shared
		/// pool.
		/// </summary>
		public void Recycle () { }
	}

	[Register ("android/os/Messenger", DoNotGenerateAcw = true)]
	public sealed partial class Messenger : Java.Lang.Object, IParcelable
	{
		readonly Handler target;

		public Messenger (Handler target) { this.target = target; }
		/// <summary>A messenger over another one's binder (a bound service's answer) sends to that one's handler.</summary>
		public Messenger (IBinder target) { this.target = (target as MessengerBinder)?.Target; }

		public IBinder Binder => new MessengerBinder { Target = target };

		/// <summary>Sends to the handler, on its looper.</summary>
		public void Send (Message message) => target?.SendMessage (message);

		sealed class MessengerBinder : Java.Lang.Object, IBinder { public Handler Target; }
	}

	[Register ("android/os/PersistableBundle", DoNotGenerateAcw = true)]
	public sealed partial class PersistableBundle : Java.Lang.Object, IParcelable
	{
		public PersistableBundle () { }
	}

	[Register ("android/os/Parcelable", "", "Android.OS.IParcelableInvoker")]
	public partial interface IParcelable : IJavaObject
	{
	}

	/// <summary>A map of keys to values (a Java Bundle kept as .NET values).</summary>
	[Register ("android/os/Bundle", DoNotGenerateAcw = true)]
	public sealed partial class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object> ();

		public Bundle () { }
		public Bundle (Bundle b) { if (b != null) PutAll (b); }
		public Bundle (int capacity) { }

		/// <summary>
		/// Each read gives a new, changeable bundle, where Android's Bundle.EMPTY is one shared
		/// instance.
		/// </summary>
		public static Bundle Empty => new Bundle ();

		public bool IsEmpty => map.Count == 0;
		public int Size () => map.Count;
		public bool ContainsKey (string key) => key != null && map.ContainsKey (key);
		/// <summary>
		/// A copy of the keys, so removing from it leaves the bundle unchanged, unlike Android's
		/// keySet, which is backed by the bundle's map.
		/// </summary>
		public ICollection<string> KeySet () => map.Keys.ToList ();
		public void Remove (string key) => map.Remove (key);
		public void Clear () => map.Clear ();
		public void PutAll (Bundle bundle) { foreach (var pair in bundle.map) map [pair.Key] = pair.Value; }

		T Get<T> (string key, T defaultValue) => key != null && map.TryGetValue (key, out var value) && value is T typed ? typed : defaultValue;

		/// <summary>The value as a Java object (boxed for numbers and strings), or null.</summary>
		public Java.Lang.Object Get (string key)
		{
			if (key == null || !map.TryGetValue (key, out var value))
				return null;
			switch (value) {
			case Java.Lang.Object o: return o;
			case string s: return new Java.Lang.String (s);
			case int i: return new Java.Lang.Integer (i);
			case bool b: return new Java.Lang.Boolean (b);
			case float f: return new Java.Lang.Float (f);
			// Longs, doubles, arrays and lists give null here, where Android's get returns the
			// stored value whatever its type.
			default: return null;
			}
		}

		public void PutString (string key, string value) => map [key] = value;
		public void PutInt (string key, int value) => map [key] = value;
		public void PutLong (string key, long value) => map [key] = value;
		public void PutBoolean (string key, bool value) => map [key] = value;
		public void PutDouble (string key, double value) => map [key] = value;
		public void PutFloat (string key, float value) => map [key] = value;
		public void PutBundle (string key, Bundle value) => map [key] = value;
		public void PutParcelable (string key, IParcelable value) => map [key] = value;
		public void PutSerializable (string key, Java.IO.ISerializable value) => map [key] = value;
		public void PutStringArray (string key, string [] value) => map [key] = value;
		public void PutIntArray (string key, int [] value) => map [key] = value;
		public void PutStringArrayList (string key, IList<string> value) => map [key] = value;

		public string GetString (string key) => Get<string> (key, null);
		public string GetString (string key, string defaultValue) => Get (key, defaultValue);
		public int GetInt (string key) => Get (key, 0);
		public int GetInt (string key, int defaultValue) => Get (key, defaultValue);
		public long GetLong (string key) => Get (key, 0L);
		public long GetLong (string key, long defaultValue) => Get (key, defaultValue);
		public bool GetBoolean (string key) => Get (key, false);
		public bool GetBoolean (string key, bool defaultValue) => Get (key, defaultValue);
		public double GetDouble (string key) => Get (key, 0.0);
		public double GetDouble (string key, double defaultValue) => Get (key, defaultValue);
		public float GetFloat (string key) => Get (key, 0f);
		public float GetFloat (string key, float defaultValue) => Get (key, defaultValue);
		public short GetShort (string key) => Get<short> (key, 0);
		public Bundle GetBundle (string key) => Get<Bundle> (key, null);
		public Java.Lang.Object GetParcelable (string key) => Get<IParcelable> (key, null) as Java.Lang.Object;
		public Java.IO.ISerializable GetSerializable (string key) => Get<Java.IO.ISerializable> (key, null);
		public string [] GetStringArray (string key) => Get<string []> (key, null);
		public int [] GetIntArray (string key) => Get<int []> (key, null);
		public IList<string> GetStringArrayList (string key) => Get<IList<string>> (key, null);
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		M = 23,
		N = 24,
		O = 26,
		Q = 29,
	}

	/// <summary>The device's build: a generic device on API level 29 (Android 10).</summary>
	[Register ("android/os/Build", DoNotGenerateAcw = true)]
	public partial class Build : Java.Lang.Object
	{
		public static string Board => "generic";
		public static string Bootloader => "unknown";
		public static string Brand => "generic";
		public static string Device => "generic";
		public static string Display => "generic";
		public static string Hardware => "generic";
		public static string Host => "localhost";
		public static string Id => "QQ3A";
		public static string Manufacturer => "unknown";
		public static string Model => "generic";
		public static string Serial => "unknown";
		public static string Tags => "release-keys";
		public static string Type => "user";
		public static string User => "android";
		public static long Time => 0;

		[Register ("android/os/Build$VERSION", DoNotGenerateAcw = true)]
		public partial class VERSION : Java.Lang.Object
		{
			/// <summary>
			/// Fixed: every call reports API level 29, whatever the host is.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
			public static string Release => "10";
			public static string Sdk => "29";
			public static string Incremental => "1";
		}
	}

	/// <summary>Storage: the external storage is a folder under the host's data folder.</summary>
	[Register ("android/os/Environment", DoNotGenerateAcw = true)]
	public partial class Environment : Java.Lang.Object
	{
		public const string MediaMounted = "mounted";

		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File (HostEnvironment.Folder ("external"));
		public static Java.IO.File RootDirectory => new Java.IO.File (HostEnvironment.Folder ());
	}

	[Register ("android/os/SystemClock", DoNotGenerateAcw = true)]
	public sealed partial class SystemClock : Java.Lang.Object
	{
		static readonly System.Diagnostics.Stopwatch boot = System.Diagnostics.Stopwatch.StartNew ();
		/// <summary>
		/// Both clocks count milliseconds since this class was first used, so they always agree; on
		/// Android ElapsedRealtime counts from boot including deep sleep, while UptimeMillis stops
		/// during it.
		/// </summary>
		public static long ElapsedRealtime () => boot.ElapsedMilliseconds;
		public static long UptimeMillis () => boot.ElapsedMilliseconds;
		/// <summary>
		/// Thread.Sleep throws ThreadInterruptedException if the thread is interrupted, whereas
		/// Android's SystemClock.sleep keeps sleeping and defers the interrupt.
		/// </summary>
		public static void Sleep (long ms) => System.Threading.Thread.Sleep ((int) ms);
	}
}

namespace Android.Net
{
	[Register ("android/net/Uri", DoNotGenerateAcw = true)]
	public abstract partial class Uri : Java.Lang.Object
	{
		protected Uri (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/net/ConnectivityManager", DoNotGenerateAcw = true)]
	public partial class ConnectivityManager : Java.Lang.Object
	{
		protected ConnectivityManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		[Register ("android/net/ConnectivityManager$NetworkCallback", DoNotGenerateAcw = true)]
		public partial class NetworkCallback : Java.Lang.Object
		{
			public NetworkCallback () { }
			protected NetworkCallback (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		}
	}
}

namespace Android.Graphics
{
	[Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
	public sealed partial class Bitmap : Java.Lang.Object
	{
		internal Bitmap (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Media
{
	[Register ("android/media/MediaFormat", DoNotGenerateAcw = true)]
	public sealed partial class MediaFormat : Java.Lang.Object
	{
		public MediaFormat () { }
	}
}

namespace Android.Util
{
	[Register ("android/util/Pair", DoNotGenerateAcw = true)]
	public partial class Pair : Java.Lang.Object
	{
		public Pair (Java.Lang.Object first, Java.Lang.Object second)
		{
			First = first;
			Second = second;
		}

		protected Pair (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Java.Lang.Object First { get; }
		public Java.Lang.Object Second { get; }
	}
}

namespace Android.Bluetooth.LE
{
	[Register ("android/bluetooth/le/ScanCallback", DoNotGenerateAcw = true)]
	public abstract partial class ScanCallback : Java.Lang.Object
	{
		protected ScanCallback () { }
		protected ScanCallback (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
