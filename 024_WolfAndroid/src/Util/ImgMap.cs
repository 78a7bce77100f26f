using Wolf.Core.Util;

namespace Wolf.Android.Util
{
	/// <summary>
	/// Fills the shared AppImg icon keys with Android image names. It must run before any code
	/// reads those keys.
	/// </summary>
	public static class ImgMap
	{
		public static void Init()
		{
			AppImg.IcCalories = "IcCalories";
			AppImg.IcDistance = "IcDistance";
			AppImg.IcHeart = "IcHeart";
			AppImg.IcIncline = "IcIncline";
			AppImg.IcPace = "IcPace";
			AppImg.IcResistance = "IcResistance";
			AppImg.IcSpeed = "IcSpeed";
			AppImg.IcTime = "IcTime";
			AppImg.IcWatts = "IcWatts";
			AppImg.IcGear = "IcGear";
		}
	}
}
