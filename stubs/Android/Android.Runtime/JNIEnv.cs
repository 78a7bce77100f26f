// Stand-in for Android.Runtime.JNIEnv (Mono.Android). No JVM here: every reference is handle zero,
// a call does nothing and returns the type's default, a lookup finds nothing (IntPtr.Zero).
using System;
using System.Reflection;

namespace Android.Runtime
{
	public static class JNIEnv
	{
		public static IntPtr NewGlobalRef (IntPtr jobject) => IntPtr.Zero;
		public static void DeleteGlobalRef (IntPtr jobject) { }
		public static void DeleteLocalRef (IntPtr jobject) { }

		public static IntPtr GetObjectClass (IntPtr jobject) => IntPtr.Zero;
		public static bool IsInstanceOf (IntPtr jobject, IntPtr jclass) => false;
		public static string GetClassNameFromInstance (IntPtr jobject) => null;

		/// <summary>The Java name a bound type registers (its [Register] name), else its .NET name with slashes.</summary>
		public static string GetJniName (Type type)
		{
			if (type == null)
				throw new ArgumentNullException (nameof (type));
			var register = type.GetCustomAttribute<RegisterAttribute> (false);
			return register != null ? register.Name : type.FullName.Replace ('.', '/');
		}

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) => IntPtr.Zero;
		public static IntPtr GetStaticMethodID (IntPtr kls, string name, string signature) => IntPtr.Zero;
		public static IntPtr GetStaticFieldID (IntPtr kls, string name, string signature) => IntPtr.Zero;
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID) => IntPtr.Zero;

		public static IntPtr StartCreateInstance (string jniClassName, string constructorSignature, params JValue [] constructorParameters) => IntPtr.Zero;
		public static unsafe IntPtr StartCreateInstance (string jniClassName, string constructorSignature, JValue* constructorParameters) => IntPtr.Zero;
		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue [] constructorParameters) { }
		public static unsafe void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod) { }
		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;
		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => IntPtr.Zero;
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) => false;
		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => false;
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod) => 0;
		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;
		public static float CallFloatMethod (IntPtr jobject, IntPtr jmethod) => 0;
		public static unsafe float CallFloatMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;
		public static double CallDoubleMethod (IntPtr jobject, IntPtr jmethod) => 0;
		public static unsafe double CallDoubleMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;

		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => 0;
		public static unsafe int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => 0;
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => IntPtr.Zero;
		public static unsafe IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => IntPtr.Zero;

		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod) => IntPtr.Zero;
		public static unsafe IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) => IntPtr.Zero;

		/// <summary>No Java string is made: the handle is zero (Java null).</summary>
		public static IntPtr NewString (string text) => IntPtr.Zero;
		public static string GetString (IntPtr value, JniHandleOwnership transfer) => null;

		/// <summary>
		/// Hands back the object's own handle, where Mono.Android makes a new local reference to it
		/// that the caller must delete.
		/// </summary>
		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

		public static IntPtr NewArray<T> (T [] array) => IntPtr.Zero;
		public static IntPtr NewArray (Array array, Type elementType) => IntPtr.Zero;
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) => null;
		public static T [] GetArray<T> (IntPtr array_ptr) => null;
		public static void CopyArray<T> (IntPtr src, T [] dest) { }
		public static void CopyArray<T> (T [] src, IntPtr dest) { }
	}
}
