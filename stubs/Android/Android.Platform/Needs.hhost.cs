// Stand-in for Android's package manager as far as the installed app's own package goes: its version, which the
// host (stubs/AndroidHost) reads from the app's manifest and sets before the start; other packages are not
// installed (NameNotFoundException).
using Android.Runtime;

namespace Android.Runtime
{
	public static partial class HostEnvironment
	{
		/// <summary>The installed package's android:versionCode (1 when the manifest gives none).</summary>
		public static int VersionCode { get; set; } = 1;

		/// <summary>The installed package's android:versionName ("1.0" when the manifest gives none).</summary>
		public static string VersionName { get; set; } = "1.0";
	}
}

namespace Android.Content.PM
{
	public partial class PackageManager
	{
		/// <summary>The app's own package; any other is not installed.</summary>
		public virtual PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != HostEnvironment.PackageName)
				throw new NameNotFoundException (packageName);
			return new PackageInfo { PackageName = packageName, VersionCode = HostEnvironment.VersionCode, VersionName = HostEnvironment.VersionName };
		}

		[Register ("android/content/pm/PackageManager$NameNotFoundException", DoNotGenerateAcw = true)]
		public partial class NameNotFoundException : Android.Util.AndroidException
		{
			public NameNotFoundException (string name) : base (name) { }
		}
	}

	[Register ("android/content/pm/PackageInfo", DoNotGenerateAcw = true)]
	public partial class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public int VersionCode { get; set; }
		public string VersionName { get; set; }
	}
}
