/*
 * Shares workouts to social providers through ISocialShareUtil. The workout overload builds the
 * text and link from the workout id, activity id, distance, unit choice and the API's base site.
 * It shares them and records analytics only when the share reports success. The string overload
 * shares a ready message and link without analytics.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Util.Share;
using fenreVio.Api;
using Wolf.Core.Analytics;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services.Sharing
{
    public class WolfSharingService : IWolfSharingService
    {
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IWolfAnalytics wolfAnalytics;

        public ISocialShareUtil SocialShareUtil { get; }

        public WolfSharingService(ISocialShareUtil socialShareUtil, IFenrevioApiService fenrevioApi, IWolfAnalytics wolfAnalytics)
        {
            SocialShareUtil = socialShareUtil;
            this.fenrevioApi = fenrevioApi;
            this.wolfAnalytics = wolfAnalytics;
        }

        public async Task<bool> ShareWorkout(SocialShareProvider type, Workout workout, string activityId ,double distanceMeters, bool isMetric)
        {
            // A null workout throws instead of returning false, unlike a missing link below.
            if (workout == null)
                throw new ArgumentException("Workout cannot be null");

            var shareText = Util.ShareWorkoutTextRetriever.GetShareText(workout.Id, activityId, distanceMeters, fenrevioApi.Environment.BaseSite, isMetric);
            // A null result from the text builder gives a null url, which the next check turns
            // into a false return.
            var url = shareText?.Url;
            var message = shareText?.Description;

            if (string.IsNullOrEmpty(url))
            {
                fenreVio.Logger.Log.Trace("Workout", "No Workout URL provided for sharing");
                return false;
            }

            if (await SocialShareUtil.Share(type, message, url))
            {
                wolfAnalytics?.SharedWorkout(workout, type);
                return true;
            }

            return false;
        }

        public async Task<bool> ShareWorkout(SocialShareProvider type, string message, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                fenreVio.Logger.Log.Trace("Workout", "No Workout URL provided for sharing");
                return false;
            }

            // Returns the share utility's own result, with no analytics call.
            return await SocialShareUtil.Share(type, message, url);
        }
    }
}
