using Android.Content;
using Wolf.Core;

namespace Wolf.Android.Services
{
	/// <summary>
	/// Opens the address with the device's browser (a view intent), from the application context.
	/// </summary>
	public class BrowserService : IBrowserService
	{
		public void OpenUrl(string url)
		{
			var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
			intent.AddFlags(ActivityFlags.NewTask);
			global::Android.App.Application.Context.StartActivity(intent);
		}
	}
}
