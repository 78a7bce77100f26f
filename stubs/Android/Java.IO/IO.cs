// Stand-in for Java.IO (Mono.Android): ICloseable and the IO exceptions.
using System;
using System.Linq;
using Android.Runtime;

namespace Java.IO
{
	[Register ("java/io/Closeable", "", "Java.IO.ICloseableInvoker")]
	public partial interface ICloseable : IJavaObject
	{
		void Close ();
	}

	[Register ("java/io/IOException", DoNotGenerateAcw = true)]
	public partial class IOException : Java.Lang.Exception
	{
		public IOException () { }
		public IOException (string message) : base (message) { }
		public IOException (string message, Java.Lang.Throwable cause) : base (message, cause) { }
		public IOException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("java/io/EOFException", DoNotGenerateAcw = true)]
	public partial class EOFException : IOException
	{
		public EOFException () { }
		public EOFException (string message) : base (message) { }
		public EOFException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Java.IO
{
	[Register ("java/io/Serializable", "", "Java.IO.ISerializableInvoker")]
	public partial interface ISerializable : IJavaObject
	{
	}

	[Register ("java/io/FileNotFoundException", DoNotGenerateAcw = true)]
	public partial class FileNotFoundException : IOException
	{
		public FileNotFoundException () { }
		public FileNotFoundException (string message) : base (message) { }
	}

	/// <summary>A path on this machine's file system.</summary>
	[Register ("java/io/File", DoNotGenerateAcw = true)]
	public partial class File : Java.Lang.Object, ISerializable
	{
		readonly string path;

		public File (string pathname) { path = pathname ?? throw new Java.Lang.NullPointerException (); }
		public File (string parent, string child) { path = parent == null ? child : System.IO.Path.Combine (parent, child); }
		public File (File parent, string child) : this (parent?.path, child) { }

		public static readonly string Separator = System.IO.Path.DirectorySeparatorChar.ToString ();

		public string Path => path;
		public string AbsolutePath => System.IO.Path.GetFullPath (path);
		/// <summary>
		/// Symbolic links are not resolved here, unlike java.io.File.getCanonicalPath.
		/// </summary>
		public string CanonicalPath => AbsolutePath;
		public File AbsoluteFile => new File (AbsolutePath);
		public string Name => System.IO.Path.GetFileName (path.TrimEnd (System.IO.Path.DirectorySeparatorChar));
		/// <summary>
		/// Taken from the absolute path, so a bare name such as "a.txt" gives the current
		/// directory, where java.io.File gives null.
		/// </summary>
		public string Parent => System.IO.Path.GetDirectoryName (AbsolutePath);
		public File ParentFile => Parent == null ? null : new File (Parent);
		public bool IsDirectory => System.IO.Directory.Exists (path);
		public bool IsFile => System.IO.File.Exists (path);
		public long FreeSpace => UsableSpace;
		public long UsableSpace => new System.IO.DriveInfo (System.IO.Path.GetPathRoot (AbsolutePath)).AvailableFreeSpace;
		public long TotalSpace => new System.IO.DriveInfo (System.IO.Path.GetPathRoot (AbsolutePath)).TotalSize;
		public bool Exists () => IsFile || IsDirectory;
		public long Length () => IsFile ? new System.IO.FileInfo (path).Length : 0;
		public long LastModified () => Exists () ? new DateTimeOffset (System.IO.File.GetLastWriteTimeUtc (path)).ToUnixTimeMilliseconds () : 0;
		/// <summary>
		/// True for any existing file or directory; permissions are not checked, unlike
		/// java.io.File.
		/// </summary>
		public bool CanRead () => Exists ();
		public bool CanWrite () => Exists ();

		public bool Mkdir ()
		{
			if (Exists () || !System.IO.Directory.Exists (Parent))
				return false;
			System.IO.Directory.CreateDirectory (path);
			return true;
		}

		public bool Mkdirs ()
		{
			if (Exists ())
				return false;
			System.IO.Directory.CreateDirectory (path);
			return true;
		}

		public bool Delete ()
		{
			if (IsFile) {
				System.IO.File.Delete (path);
				return true;
			}
			if (IsDirectory && !System.IO.Directory.EnumerateFileSystemEntries (path).Any ()) {
				System.IO.Directory.Delete (path);
				return true;
			}
			return false;
		}

		public bool CreateNewFile ()
		{
			if (Exists ())
				return false;
			System.IO.File.Create (path).Dispose ();
			return true;
		}

		/// <summary>
		/// A move that fails, such as onto an existing file, throws System.IO.IOException here,
		/// where java.io.File.renameTo returns false.
		/// </summary>
		public bool RenameTo (File dest)
		{
			if (!Exists ())
				return false;
			if (IsFile)
				System.IO.File.Move (path, dest.path);
			else
				System.IO.Directory.Move (path, dest.path);
			return true;
		}

		public File [] ListFiles () => IsDirectory ? System.IO.Directory.GetFileSystemEntries (path).Select (p => new File (p)).ToArray () : null;

		public string [] List () => IsDirectory ? System.IO.Directory.GetFileSystemEntries (path).Select (System.IO.Path.GetFileName).ToArray () : null;

		public override string ToString () => path;
		public override bool Equals (object obj) => obj is File other && other.path == path;
		public override int GetHashCode () => path.GetHashCode ();
	}
}
