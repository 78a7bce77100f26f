using Android.Content;
using Wolf.Core.Services;
using fenreVio.Logger;

namespace Wolf.Android.Services
{
    /// <summary>
    /// Asks for a review by opening the app's page in the store (the base allows one request per install and none
    /// on built-in consoles).
    /// </summary>
    public class AppReviewService : AppReviewServiceBase
    {
        public AppReviewService(ILocalSettings localSettings) : base(localSettings)
        {
        }

        protected override void RequestPlatformReview()
        {
            var context = global::Android.App.Application.Context;
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse($"market://details?id={context.PackageName}"));
            intent.AddFlags(ActivityFlags.NewTask);
            try
            {
                context.StartActivity(intent);
            }
            catch (ActivityNotFoundException ex)
            {
                Log.Warn(Tag, $"No store to review the app in: {ex.Message}");
            }
        }
    }
}
