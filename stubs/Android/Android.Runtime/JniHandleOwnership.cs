// Stand-in for Android.Runtime (Mono.Android): JniHandleOwnership, IJavaObject, XAPeerMembers, JValue,
// JNINativeWrapper, TypeManager.
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
	[Flags]
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	/// <summary>The members of a bound Java type; built by every bound type's static initialiser.</summary>
	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType)
			: base (jniPeerTypeName, managedPeerType)
		{
		}

		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType, bool isInterface)
			: base (jniPeerTypeName, managedPeerType)
		{
		}
	}

	public struct JValue
	{
		readonly long value;

		public JValue (bool value) { this.value = value ? 1 : 0; }
		public JValue (int value) { this.value = value; }
		public JValue (long value) { this.value = value; }
		public JValue (float value) { this.value = BitConverter.SingleToInt32Bits (value); }
		public JValue (IntPtr value) { this.value = value.ToInt64 (); }
		public JValue (IJavaObject value) { this.value = value == null ? 0 : value.Handle.ToInt64 (); }
	}

	public static class JNINativeWrapper
	{
		/// <summary>No JVM calls back into managed code here: the delegate is handed back as it is.</summary>
		public static Delegate CreateDelegate (Delegate dlg)
		{
			if (dlg == null)
				throw new ArgumentNullException (nameof (dlg));
			return dlg;
		}
	}

	public static class TypeManager
	{
		/// <summary>Registers how Java names of these packages map to managed types; with no JVM no Java object is ever wrapped, so nothing is kept.</summary>
		public static void RegisterPackages (string [] packages, Converter<string, Type> [] lookups)
		{
		}

		/// <summary>Each mapping is "javaName:ManagedTypeName"; gives the managed name of javaType, or null.</summary>
		public static string LookupTypeMapping (string [] mappings, string javaType)
		{
			var prefix = javaType + ":";
			foreach (var mapping in mappings)
				if (mapping.StartsWith (prefix, StringComparison.Ordinal))
					return mapping.Substring (prefix.Length);
			return null;
		}
	}
}
