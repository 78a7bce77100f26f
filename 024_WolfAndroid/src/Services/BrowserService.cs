using Android.Content;
using fenreVio.Logger;
using Wolf.Core;

namespace Wolf.Android.Services
{
	/// <summary>
	/// Opens the address with the device's browser (a view intent), from the application context; with no browser
	/// installed it logs so, as the review service does with no store.
	/// </summary>
	public class BrowserService : IBrowserService
	{
		public void OpenUrl(string url)
		{
			var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
			intent.AddFlags(ActivityFlags.NewTask);
			try
			{
				global::Android.App.Application.Context.StartActivity(intent);
			}
			catch (ActivityNotFoundException ex)
			{
				Log.Warn(nameof(BrowserService), $"No browser to open {url} in: {ex.Message}");
			}
		}
	}
}
