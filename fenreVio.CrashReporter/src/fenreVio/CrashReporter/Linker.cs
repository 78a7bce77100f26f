using System;

namespace fenreVio.CrashReporter
{
	[Preserve]
	public static class LinkerPreserve
	{
		/// <summary>
		/// Touching this type throws; the reference to the type keeps the linker from removing the
		/// Akavache SQLite cache.
		/// </summary>
		static LinkerPreserve()
		{
			// this class constructor is just so we can preserve the following lib
			throw new Exception(typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
		}
	}

	/// <summary>
	/// Preserve attribute.
	///
	/// This is a custom attribute to allow keeping members and types using the Xamarin.iOS/Xamarin.Mac linker.
	/// </summary>
	public class PreserveAttribute : Attribute
	{
	}
}
