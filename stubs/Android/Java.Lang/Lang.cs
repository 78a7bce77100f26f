// Stand-in for Java.Lang (Mono.Android): Enum, Class, Number and the boxed primitives, IRunnable.
// A boxed primitive keeps its value on the managed side (no JVM to hold it).
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract partial class Enum : Object
	{
		protected Enum (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

	}

	[Register ("java/lang/Class", DoNotGenerateAcw = true)]
	public sealed partial class Class : Object
	{
		internal Class (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("java/lang/Number", DoNotGenerateAcw = true)]
	public abstract partial class Number : Object
	{
		protected Number () { }
		protected Number (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("java/lang/Integer", DoNotGenerateAcw = true)]
	public sealed partial class Integer : Number
	{
		readonly int value;

		public Integer (int value) { this.value = value; }

		public static Integer ValueOf (int i) => new Integer (i);

		public int IntValue () => value;

		public override string ToString () => value.ToString ();
		public override bool Equals (object obj) => obj is Integer other && other.value == value;
		public override int GetHashCode () => value;
	}

	[Register ("java/lang/Float", DoNotGenerateAcw = true)]
	public sealed partial class Float : Number
	{
		readonly float value;

		public Float (float value) { this.value = value; }

		public static Float ValueOf (float f) => new Float (f);

		public float FloatValue () => value;

		/// <summary>
		/// .NET formatting gives "1" for 1f, where Java's Float.toString gives "1.0".
		/// </summary>
		public override string ToString () => value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		public override bool Equals (object obj) => obj is Float other && other.value.Equals (value);
		public override int GetHashCode () => value.GetHashCode ();
	}

	[Register ("java/lang/Boolean", DoNotGenerateAcw = true)]
	public sealed partial class Boolean : Object
	{
		readonly bool value;

		public Boolean (bool value) { this.value = value; }

		/// <summary>
		/// Each call makes a new object, where Java returns its shared TRUE or FALSE object; Equals
		/// still compares by value.
		/// </summary>
		public static Boolean ValueOf (bool b) => new Boolean (b);
		public static Boolean True { get; } = new Boolean (true);
		public static Boolean False { get; } = new Boolean (false);

		public bool BooleanValue () => value;

		public override string ToString () => value ? "true" : "false";
		public override bool Equals (object obj) => obj is Boolean other && other.value == value;
		public override int GetHashCode () => value ? 1231 : 1237;
	}

	[Register ("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
	public partial interface IRunnable : IJavaObject
	{
		void Run ();
	}
}
