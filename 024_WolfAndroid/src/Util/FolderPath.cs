/*
 * Builds log and data folder paths under device storage, and each property recomputes its path on
 * every read.
 */
using System;
using System.IO;
using Android.OS;
using Shire.Android.Util;

namespace Wolf.Android.Util
{
	public static class FolderPath
	{
        public static string WolfLogProd
        {
            get { return Path.Combine(WolfProd, ".wolflogs");}
		}
        public static string WolfLog
        {
            get { return Path.Combine(Wolf, ".wolflogs");}
		}

		public static string EruLog
		{
			get { return Path.Combine(Wolf, "eru");}
		}

		public static string WolfProd
		{
			get{
				// Built-in devices use the external storage root, as Wolf does; all other devices
				// use the MyDocuments folder.
				if (DeviceInfo.IsBuiltIn())
				{
					return global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
				}
				else
				{
					return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				}
			}
		}

		public static string  Wolf 
		{
			get{ return global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;}
		}
	}
}
