// Stand-in for java.lang.String, CharSequence, Runnable and IllegalStateException (Mono.Android): a Java
// string holds its .NET string; a Runnable runs its action.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
	public partial interface ICharSequence : IJavaObject, IEnumerable<char>
	{
		char CharAt (int index);
		int Length ();
		ICharSequence SubSequenceFormatted (int start, int end);
		string ToString ();
	}

	[Register ("java/lang/String", DoNotGenerateAcw = true)]
	public sealed partial class String : Object, ICharSequence
	{
		readonly string value;

		public String () : this ("") { }

		public String (string value)
		{
			this.value = value ?? "";
		}

		/// <summary>
		/// An index out of range throws .NET's IndexOutOfRangeException here, and a bad range in
		/// SubSequenceFormatted an ArgumentOutOfRangeException, where Java throws
		/// StringIndexOutOfBoundsException.
		/// </summary>
		public char CharAt (int index) => value [index];
		public int Length () => value.Length;
		public ICharSequence SubSequenceFormatted (int start, int end) => new String (value.Substring (start, end - start));
		public override string ToString () => value;
		public override bool Equals (object obj) => obj is String other && other.value == value;
		public override int GetHashCode () => value.GetHashCode ();
		public IEnumerator<char> GetEnumerator () => value.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public static implicit operator String (string value) => value == null ? null : new String (value);
	}

	[Register ("java/lang/Runnable", DoNotGenerateAcw = true)]
	public sealed partial class Runnable : Object, IRunnable
	{
		readonly Action handler;

		public Runnable (Action handler)
		{
			this.handler = handler;
		}

		public void Run () => handler?.Invoke ();
	}

	[Register ("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
	public partial class IllegalStateException : RuntimeException
	{
		public IllegalStateException () { }
		public IllegalStateException (string message) : base (message) { }
		public IllegalStateException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
