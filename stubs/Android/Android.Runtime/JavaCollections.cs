// Stand-in for Android.Runtime.JavaList, JavaDictionary, JavaSet, JavaCollection (Mono.Android): the
// managed views of java.util collections. No JVM here: a collection from Java (FromJniHandle) is Java
// null, one handed to Java (ToLocalJniHandle) is handle zero; a JavaList made here keeps its items itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public partial class JavaList : Java.Lang.Object, IEnumerable
	{
		readonly List<object> items = new List<object> ();

		public JavaList ()
		{
		}

		public JavaList (IEnumerable items)
		{
			foreach (var item in items)
				this.items.Add (item);
		}

		public int Count => items.Count;

		public object this [int index] {
			get => items [index];
			set => items [index] = value;
		}

		public int Size () => items.Count;

		/// <summary>
		/// Add returns nothing here, while the library's JavaList implements IList, whose Add
		/// returns the new item's index.
		/// </summary>
		public void Add (object item) => items.Add (item);

		public IEnumerator GetEnumerator () => items.GetEnumerator ();

		public static IList FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;

		public static IntPtr ToLocalJniHandle (IList items) => IntPtr.Zero;
	}

	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public partial class JavaList<T> : JavaList
	{
		public JavaList ()
		{
		}

		/// <summary>
		/// The library's JavaList&lt;T&gt; implements IList&lt;T&gt;; this one adds no typed
		/// members, so its items come back as objects.
		/// </summary>
		public JavaList (IEnumerable<T> items)
			: base (items)
		{
		}

		public static new IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;

		public static IntPtr ToLocalJniHandle (IList<T> items) => IntPtr.Zero;
	}

	[Register ("java/util/HashMap", DoNotGenerateAcw = true)]
	public partial class JavaDictionary<K, V> : Java.Lang.Object
	{
		public static IDictionary<K, V> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;

		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary) => IntPtr.Zero;
	}

	[Register ("java/util/HashSet", DoNotGenerateAcw = true)]
	public partial class JavaSet<T> : Java.Lang.Object
	{
		public static ICollection<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;

		public static IntPtr ToLocalJniHandle (ICollection<T> items) => IntPtr.Zero;
	}

	[Register ("java/util/Collection", DoNotGenerateAcw = true)]
	public partial class JavaCollection<T> : Java.Lang.Object
	{
		public static ICollection<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;

		public static IntPtr ToLocalJniHandle (ICollection<T> items) => IntPtr.Zero;
	}
}
