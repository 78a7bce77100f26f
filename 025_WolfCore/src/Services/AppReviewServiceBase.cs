/*
 * Asks the platform for an app review at most once per install: RequestReview skips built-in
 * installs and any install already asked, otherwise calls the subclass's RequestPlatformReview and
 * then records the request in local settings.
 */
using fenreVio.Extensions;

namespace Wolf.Core.Services
{
    public abstract class AppReviewServiceBase : IAppReviewService
    {
        protected const string Tag = "AppReviewService";

        private readonly ILocalSettings localSettings;

        protected abstract void RequestPlatformReview();

        protected AppReviewServiceBase(ILocalSettings localSettings)
        {
            this.localSettings = localSettings;
        }

        public void RequestReview()
        {
            if (localSettings.IsBuiltIn) return;
            if (localSettings.HasRequestedReview) return;

            RequestPlatformReview();
            localSettings.HasRequestedReview = true;
        }
    }
}
