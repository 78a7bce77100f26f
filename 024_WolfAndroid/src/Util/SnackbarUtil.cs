/*
 * Restyles a snackbar in place, giving it white message text and an orange action color, and
 * returns the same instance so the call can be chained.
 */
using Android.Graphics;
using AndroidX.Core.Content;
using Google.Android.Material.Snackbar;

namespace Wolf.Android.Util
{
	public static class SnackbarUtil
	{
		public static Snackbar StyleDefaultSnackBar(Snackbar snackbar)
		{
			var textView = snackbar.View.FindViewById<global::Android.Widget.TextView>(Resource.Id.snackbar_text);
			textView.SetTextColor(Color.White);
			snackbar.SetActionTextColor(ContextCompat.GetColor(snackbar.Context, Resource.Color.orange_ffa800));
			
			return snackbar;
		}
	}
}
