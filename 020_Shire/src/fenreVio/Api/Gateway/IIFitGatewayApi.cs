/*
 * Declares a Refit client for the gateway. Each method maps to one HTTP route: street imagery,
 * workout music mixes and tracks, device tokens, heart-rate and workout scaling, libraries, club
 * activity, update manifests, notifications and challenge predictions. Refit fills {name}
 * placeholders from parameters of the same name and sends other simple parameters as query values.
 * [Body] parameters are serialized as the request body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using fenreVio.Api.DataObjects;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using fenreVio.Api.Gateway.DataObjects;

namespace fenreVio.Api.Gateway
{
	/// <summary>
	/// This interface does not extend IGenericFenreVioGatewayApi, so GetGatewayService&lt;T&gt;
	/// cannot produce it. It is exposed through GatewayService and IIFitGatewayApiService.Service
	/// instead.
	/// </summary>
	public interface IIFitGatewayApi
	{
		/// <summary>
		/// lat, lng, heading, width, height and redirect all go out as query values, and no
		/// Authorization marker is sent. The token only cancels the call, and the raw response goes
		/// back to the caller to read.
		/// </summary>
		[Get("/street/v1")]
		Task<HttpResponseMessage> StreetView(string lat, string lng, string heading, double width, double height, bool redirect, CancellationToken token = default(CancellationToken));

		/// <summary>
		/// populateTracks=true is fixed in the route rather than passed in by callers; GetMix sends
		/// the same flag.
		/// </summary>
		[Get("/workout-music/v1/recommendations/workout/{workoutId}?populateTracks=true")]
		[Headers("Authorization: Bearer")]
		Task<List<Mix>> GetWorkoutRecommendedMixes(string workoutId);

		[Get("/workout-music/v1/mix/{mixId}?populateTracks=true")]
		[Headers("Authorization: Bearer")]
		Task<Mix> GetMix(string mixId);
		
		[Get("/workout-music/v1/mix/{mixId}/status")]
		[Headers("Authorization: Bearer")]
		Task<Track> GetMixStatus(string mixId);

		[Post("/workout-music/v1/mix/{mixId}/played")]
		[Headers("Authorization: Bearer")]
		Task NotifyMixPlayed(string mixId);

		[Get("/workout-music/v1/track/{trackId}")]
		[Headers("Authorization: Bearer")]
		Task<Track> GetTrack(string trackId);

		[Post("/workout-music/v1/track/{trackId}/played")]
		[Headers("Authorization: Bearer")]
		Task NotifyTrackPlayed(string trackId);

		[Get("/iot/token")]
		[Headers("Authorization: Bearer")]
		Task<Dictionary<string, string>> GetIotToken();

		[Get("/pulse/v1/heart-rate")]
		[Headers("Authorization: Bearer")]
		Task<UserHeartRateSettings> GetHeartRateSettings();

		[Post("/pulse/v1/heart-rate")]
		[Headers("Authorization: Bearer")]
		Task<UserHeartRateSettings> UpdateHeartRateSettings([Body] UserHeartRateSettings heartRate);

		/// <summary>
		/// logLevel goes out as the X-Llama-Log-Level header and is "error" unless a caller passes
		/// another level.
		/// </summary>
		[Post("/pulse/v1/workout-scale")]
		[Headers("Authorization: Bearer")]
		Task<WorkoutScaleResponse> WorkoutScaleCheck([Body] WorkoutScaleRequest workoutScaleRequest, [Header("X-Llama-Log-Level")] string logLevel = "error");

        [Post("/pulse/v1/usability-metrics")]
        [Headers("Authorization: Bearer")]
        Task UsabilityMetrics([Body] InWorkoutMetricsManager metrics);

        [Get("/wolf-library-service/v1/user_library?software_number={softwareNum}&includeFavorites={includeFavorites}")]
        [Headers("Authorization: Both")]
        Task<UserLibrary> GetFreeLibrary(string softwareNum, bool includeFavorites);

        /// <summary>
        /// Marked Basic rather than Bearer, the only such call in this interface.
        /// </summary>
        [Post("/club-service/v1/club-activity")]
		[Headers("Authorization: Basic")]
		Task<ClubActivity> CreateClubActivity([Body] ClubActivity clubActivity);

		/// <summary>
		/// The wolf-updates routes come in pairs: fetch one Android, brainboard or app update by
		/// id, or list all updates of that kind.
		/// </summary>
		[Get("/wolf-updates/android/{id}")]
		[Headers("Authorization: Bearer")]
		Task<AndroidFirmwareUpdate> GatewayGetAndroidUpdates(string id);

		[Get("/wolf-updates/android")]
		[Headers("Authorization: Bearer")]
		Task<List<AndroidFirmwareUpdate>> GatewayListAndroidUpdates();

		[Get("/wolf-updates/brainboard/{id}")]
		[Headers("Authorization: Bearer")]
		Task<BrainboardUpdate> GatewayGetBrainboardUpdate(string id);

		[Get("/wolf-updates/brainboard")]
		[Headers("Authorization: Bearer")]
		Task<List<BrainboardUpdate>> GatewayListBrainboardUpdates();

		[Get("/wolf-updates/app/{id}")]
		[Headers("Authorization: Bearer")]
		Task<fenreVio.Api.DataObjects.ConsoleAppsUpdates.AppUpdate> GatewayGetAppUpdate(string id);

		[Get("/wolf-updates/app")]
		[Headers("Authorization: Bearer")]
		Task<List<fenreVio.Api.DataObjects.ConsoleAppsUpdates.AppUpdate>> GatewayListAppUpdates();
		
		/// <summary>
		/// Each of the four arguments is placed into the query as a single string, so any
		/// multi-value filter must arrive here already as one string.
		/// </summary>
		[Get("/howl/v1/workout-notifications?languageCode={languageCode}&consoleType={consoleType}&triggerTypes={triggerTypes}&workoutNotificationFilters={workoutNotificationFilters}")]
		[Headers("Authorization: Bearer")]
		Task<HowlNotifications> HowlNotifications(string languageCode, string consoleType, string triggerTypes, string workoutNotificationFilters);

		/// <summary>
		/// The challenges that finishing the workout would complete, as the server's JSON text.
		/// </summary>
		[Get("/challenges/v1/predict/workout/{workoutId}")]
		[Headers("Authorization: Bearer")]
		Task<string> PredictCompletedChallenges(string workoutId);
	}
}
