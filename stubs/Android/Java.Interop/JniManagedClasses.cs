// Stand-in hook of the Java.Interop layer: Java classes whose behaviour a library stand-in supplies on the
// .NET side. There is no JVM, so a binding's calls into Java do nothing; for a class registered here
// (by its JNI name) they go to its managed implementation instead: creating an instance gives the new peer
// a handle, instance and static calls are answered by the implementation, and a peer it returns reaches the
// binding through its handle (Java.Lang.Object.GetObject finds the peer again). Only peers cross this way.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
	/// <summary>The managed side of one Java class. The member is the binding's "name.(signature)return" string.</summary>
	public abstract class JniManagedClass
	{
		/// <summary>An instance method of the class called on the peer; answers a peer, bool or int (or null).</summary>
		public virtual object InvokeInstance (string encodedMember, IJavaPeerable self) => null;

		/// <summary>The same with the call's arguments, read by the member's signature: a peer (or null) for a reference,
		/// bool, int, long or float.</summary>
		public virtual object InvokeInstance (string encodedMember, IJavaPeerable self, object [] args) => InvokeInstance (encodedMember, self);

		/// <summary>A static method of the class; answers a peer, bool or int (or null).</summary>
		public virtual object InvokeStatic (string encodedMember) => null;
	}

	public static class JniManagedClasses
	{
		static readonly object sync = new object ();
		static readonly Dictionary<string, JniManagedClass> classes = new Dictionary<string, JniManagedClass> ();
		static readonly Dictionary<IntPtr, WeakReference> peers = new Dictionary<IntPtr, WeakReference> ();
		static readonly HashSet<Type> callbacks = new HashSet<Type> ();
		static readonly Dictionary<Type, bool> callbackTypes = new Dictionary<Type, bool> ();
		static long lastHandle;

		public static void Register (string jniTypeName, JniManagedClass implementation)
		{
			lock (sync)
				classes [jniTypeName] = implementation;
		}

		/// <summary>A Java interface whose implementations a library stand-in calls back (a listener): an object made on the
		/// managed side that implements it gets a handle when it is made, as its Java callable wrapper would, so the stand-in
		/// it is handed to finds it.</summary>
		public static void RegisterCallback (Type javaInterface)
		{
			lock (sync) {
				callbacks.Add (javaInterface);
				callbackTypes.Clear ();
			}
		}

		internal static bool IsCallback (Type type)
		{
			lock (sync) {
				if (callbacks.Count == 0)
					return false;
				if (!callbackTypes.TryGetValue (type, out var isCallback))
					callbackTypes [type] = isCallback = Array.Exists (type.GetInterfaces (), callbacks.Contains);
				return isCallback;
			}
		}

		/// <summary>A fresh handle for a peer made on the managed side (it is bound once it crosses).</summary>
		public static IntPtr NewHandle ()
		{
			lock (sync)
				return new IntPtr (++lastHandle);
		}

		internal static JniManagedClass Find (JniPeerMembers members)
		{
			lock (sync)
				return classes.Count != 0 && classes.TryGetValue (members.JniPeerType.Name, out var implementation) ? implementation : null;
		}

		/// <summary>Makes a peer made on the managed side known by its handle (a call that names it finds it).</summary>
		public static void Bind (IJavaPeerable peer)
		{
			var handle = peer.PeerReference.Handle;
			if (handle == IntPtr.Zero)
				return;
			lock (sync) {
				peers [handle] = new WeakReference (peer);
				if (peers.Count % 256 == 0)
					Prune ();
			}
		}

		/// <summary>The peer a handle stands for; handle zero (Java null) and unknown handles give null.</summary>
		internal static object Peer (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (sync)
				return peers.TryGetValue (handle, out var reference) ? reference.Target : null;
		}

		internal static unsafe object [] Arguments (string encodedMember, JniArgumentValue* parameters)
		{
			var args = new List<object> ();
			var signature = encodedMember.Substring (encodedMember.IndexOf ('(') + 1);
			for (var i = 0; signature [i] != ')'; i++) {
				var value = parameters [args.Count].Value;
				var type = signature [i];
				while (signature [i] == '[')
					i++;
				if (signature [i] == 'L')
					i = signature.IndexOf (';', i);
				args.Add (type switch {
					'Z' => value != 0,
					'I' => (int) value,
					'J' => value,
					'F' => BitConverter.Int32BitsToSingle ((int) value),
					_ => Peer (new IntPtr (value)),
				});
			}
			return args.ToArray ();
		}

		internal static JniObjectReference ToReference (object value)
		{
			if (!(value is IJavaPeerable peer) || peer.PeerReference.Handle == IntPtr.Zero)
				return default;
			Bind (peer);
			return peer.PeerReference;
		}

		static void Prune ()
		{
			var dead = new List<IntPtr> ();
			foreach (var entry in peers)
				if (!entry.Value.IsAlive)
					dead.Add (entry.Key);
			foreach (var handle in dead)
				peers.Remove (handle);
		}
	}
}
