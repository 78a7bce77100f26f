namespace Wolf.Core.Services.Sharing
{
    using fenreVio.Api.DataObjects;
    using Shire.Core.Util.Share;
    using System.Threading.Tasks;

    public interface IWolfSharingService 
    {
        /// <summary>
        /// Distance is passed in meters; isMetric only chooses the display units.
        /// </summary>
        Task<bool> ShareWorkout(SocialShareProvider type, Workout workout, string activityId, double distanceMeters, bool isMetric);

        /// <summary>
        /// Shares a text and url the page made (false, nothing shared, without a url).
        /// </summary>
        Task<bool> ShareWorkout(SocialShareProvider type, string message, string url);

        ISocialShareUtil SocialShareUtil { get; }
    }
}
