using fenreVio.Analytics;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Util.Share;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Analytics
{
	/// <summary>
	/// Core analytics interface that encapsulates the fenreVio.Analytics.IAnalytics interface and
	/// the fenreVio.Api.Analytics.IApiAnalytics interface.
	/// </summary>
	public interface ICoreAnalytics : IAnalytics, IApiAnalytics
	{
		/// <summary>
		/// Both versions are passed as strings, exactly as given.
		/// </summary>
		Task UpdatedApp(string previousVersion, string updatedVersion);
		Task MissingDashboardTiles(int softwareNumber);
		Task CompletedWorkout(Workout workout);
		Task RatedWorkout(Workout workout, int rating);
		Task SharedWorkout(Workout workout, SocialShareProvider socialNetwork);
		Task WVSCacheMiss(string url);
		/// <summary>
		/// Reports how long a web view load took, in seconds, and whether it was served from cache.
		/// </summary>
		Task WebViewFinishedLoading(string url, double seconds, bool loadedInCache);
		Task PostEvent(string eventName, IDictionary<string, object> properties = null);
		Task HeadphonesPaired(string headphoneName);
		/// <summary>
		/// The workout's category, type and target (and its id and difficulty when set), as workout events carry them.
		/// </summary>
		IDictionary<string, object> WorkoutProperties(Workout workout);
		/// <summary>
		/// The console missed this many periodic-data replies in one connection.
		/// </summary>
		Task ExcessiveFitProCommTimeouts(int timeoutCount);
		/// <summary>
		/// Adds this console's id (the saved console Guid) to an event's properties, when it is known.
		/// </summary>
		void AddConsoleUUID(IDictionary<string, object> properties);
	}
}
