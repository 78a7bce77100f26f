// Stand-in for the Mono.Android types and members that the AndroidX, Material and Java-library stand-ins
// (stubs/AndroidX, stubs/Material ...) call and the rest of stubs/Android does not hold yet. What the rest of
// stubs/Android comes to hold leaves this file.
using System;
using Android.Content;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/UnsupportedOperationException", DoNotGenerateAcw = true)]
	public partial class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException (string message) : base (message) { }
	}
}
