// Stand-in for Android.Runtime.Extensions (Mono.Android): JavaCast. With no JVM a Java cast is the .NET cast.
namespace Android.Runtime
{
	public static class Extensions
	{
		/// <summary>
		/// Uses the .NET `as` cast, so a mismatched type gives null here, unlike Mono.Android,
		/// which throws InvalidCastException.
		/// </summary>
		public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject => instance as TResult;
	}
}

namespace Android.Util
{
	/// <summary>An int-keyed map.</summary>
	[Android.Runtime.Register ("android/util/SparseArray", DoNotGenerateAcw = true)]
	public partial class SparseArray : Java.Lang.Object
	{
		readonly System.Collections.Generic.SortedDictionary<int, Java.Lang.Object> map = new System.Collections.Generic.SortedDictionary<int, Java.Lang.Object> ();

		public SparseArray () { }
		public virtual int Size () => map.Count;
		public virtual Java.Lang.Object Get (int key) => map.TryGetValue (key, out var value) ? value : null;
		public virtual void Put (int key, Java.Lang.Object value) => map [key] = value;
		public virtual int KeyAt (int index) => System.Linq.Enumerable.ElementAt (map.Keys, index);
		public virtual Java.Lang.Object ValueAt (int index) => System.Linq.Enumerable.ElementAt (map.Values, index);
	}
}
