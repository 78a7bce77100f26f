using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Wifi;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.StreetView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;

namespace Wolf.Core.ViewModels.Favorites
{
	public abstract class BaseFavoritableWorkoutViewModel : BaseWebViewViewModel
	{
		const string PlaceholderVideoBannerImg = "https://s3.amazonaws.com/example-assets/misc/video-banner.png";

		protected readonly IFenrevioApiService fenrevioApi;
		protected readonly IWifiIconService iconService;
		protected readonly IIFitGatewayApiService fenreVioGatewayApi;

		protected abstract string WorkoutId { get; }

		public bool CloudEnabled { get { return aiq.IsConnected; } }

		public bool HasVideoTrainer
		{
			get { return false; }
		}

        /// <summary>
        /// This takes a VideoWorkoutBrightcoveId because the video ID doesn't always come with the Workout object if
        /// the workout is loaded from JSON via another source such as the wuc.
        /// </summary>
		[DependsOn(nameof(VideoWorkoutBrightcoveId))]
        public bool IsVideoWorkout
        {
            get { return RequestedWorkout?.IsVideoWorkout() ?? false; }
        }

		public readonly INC<bool> IsDownloadingBannerImage = new NC<bool> ();

		public readonly INC<bool> IsFavorite = new NC<bool>();
		public readonly INC<bool> IsFavoriteUpdating = new NC<bool> ();

		public IMvxAsyncCommand FavoriteButtonTap { get { return new MvxAsyncCommand (DoFavoriteButtonTapped); } }

		public readonly INC<int?> StreetViewImageWidth = new NC<int?> ();
		public readonly INC<int?> StreetViewImageHeight = new NC<int?> ();

		public readonly INC<byte []> BannerImage = new NC<byte[]> ();

		public readonly INC<bool?> IsMapWorkout = new NC<bool?> ();

		public readonly INC<string> VideoWorkoutBrightcoveId = new NC<string> ();
		public readonly INC<Workout.VideoWorkoutMetadata> VideoWorkoutMetadata = new NC<Workout.VideoWorkoutMetadata> ();

		public readonly INC<Trainer> VideoWorkoutTrainer = new NC<Trainer> ();

		public Workout RequestedWorkout { get; set; }

		protected BaseFavoritableWorkoutViewModel (ILocalSettings localSettings,
												   IFeatureFlagManager featureFlagManager,
                                                   IFenrevioApiService fenrevioApi,
												   IIFitGatewayApiService fenreVioGatewayApi,
												   IWifiIconService iconService)
			: base (localSettings, featureFlagManager)
		{
			this.fenrevioApi = fenrevioApi;
			this.fenreVioGatewayApi = fenreVioGatewayApi;
			this.iconService = iconService;
		}

        public override void Dispose()
        {
            base.Dispose();
            Log.Trace("Workout", "Disposing requested workout in favoritable VM");
            // Clearing the workout and banner bytes drops references to possibly large data once
            // the screen is gone.
            RequestedWorkout = null;
            BannerImage.Value = null;
        }

		/// <summary>
		/// Returns null unless there is a map workout with an Id, both image dimensions set and a
		/// cloud connection; meters selects the point along the route.
		/// </summary>
		protected virtual async Task<byte []> LoadStreetViewImage (double meters = 0)
		{
			if (null == RequestedWorkout)
				return null;

			if (false == RequestedWorkout.IsGoogleMap || RequestedWorkout.Id == null)
				return null;

			// Width and height must be set before calling, since the service is built with their
			// concrete values.
			if (!StreetViewImageWidth.Value.HasValue || !StreetViewImageHeight.Value.HasValue)
				return null;

			if (!aiq.IsConnected)
				return null;

            // The service is disposed when the method returns, so it is created anew for each
            // image.
            using (var streetView = new StreetViewService (fenrevioApi, fenreVioGatewayApi, 
                                                           localSettings.Console, RequestedWorkout.Id, StreetViewImageWidth.Value.Value, 
			                                               StreetViewImageHeight.Value.Value)) {
				await streetView.Initialize ();

                return await streetView.GetImageForDistance (meters);
            }
		}

		protected async Task CheckIfFavorite ()
		{
			IsFavoriteUpdating.Value = true;
		
			List<Workout> favorites = null;
			try {
				// forceRefresh bypasses any cached favorites list so a just-changed favorite is
				// reflected.
				favorites = await Favorite.Get<Workout> (fenrevioApi, Favorite.Model.Workouts, force: true);
			}
			catch (Exception exc) {
				exc = exc.GetBaseException ();
                Log.Error ("Api", $"Error fetching favorites: (Workout {WorkoutId}) {exc.Message} {exc.StackTrace}");
			}
			finally {
                // Runs in finally so the spinner is always cleared and IsFavorite is set even when
                // the favorites fetch throws; a failed fetch leaves favorites null and reports not
                // favorite. An exception thrown here escapes after the catch.
                var workoutIdToCheck = await RequestedWorkout.DetermineWorkoutIdToUse(this.fenrevioApi);
				// The comparison uses the id from DetermineWorkoutIdToUse rather than WorkoutId,
				// matching the id that StartAddFavorite and StartRemoveFavorite send to the API.
				IsFavorite.Value = favorites?.Any (w => w.Id == workoutIdToCheck) ?? false;
				IsFavoriteUpdating.Value = false;
			}
		}

		protected async Task DoFavoriteButtonTapped ()
		{
			// The branch reads IsFavorite at tap time; while IsFavoriteUpdating is true a second
			// tap can start the same operation again.
			if (IsFavorite.Value)
				await Task.Run (StartRemoveFavorite);
			else
				await Task.Run (StartAddFavorite);
		}

		protected async Task StartAddFavorite ()
		{
			// The guard checks WorkoutId, but the id actually sent is resolved from
			// RequestedWorkout.
			if (string.IsNullOrWhiteSpace (WorkoutId))
				return;

			IsFavoriteUpdating.Value = true;

			var workoutIdToFavorite = default(string);
			try {
				workoutIdToFavorite = await RequestedWorkout.DetermineWorkoutIdToUse(this.fenrevioApi);
				await Favorite.Create (fenrevioApi, workoutIdToFavorite, Favorite.Model.Workouts);
				// IsFavorite changes only after Create completes without throwing.
				IsFavorite.Value = true;
			}
			catch (Exception exc) {
				exc = exc.GetBaseException ();
                Log.Error ("Api", $"Error adding favorite: (Workout {workoutIdToFavorite}) {exc.Message} {exc.StackTrace}");
			}
			finally {
				IsFavoriteUpdating.Value = false;
			}
		}

		protected async Task StartRemoveFavorite ()
		{
			if (string.IsNullOrWhiteSpace (WorkoutId))
				return;

			IsFavoriteUpdating.Value = true;
		
			var workoutIdToUnfavorite = default(string);
			try {
				workoutIdToUnfavorite = await RequestedWorkout.DetermineWorkoutIdToUse(this.fenrevioApi);
				// IsFavorite stays true when Delete returns false, so the button keeps showing the
				// favorited state.
				if (await Favorite.Delete (fenrevioApi, workoutIdToUnfavorite, Favorite.Model.Workouts))
					IsFavorite.Value = false;
				else
                    Log.Error ("Api", $"Error removing favorite (Workout {workoutIdToUnfavorite}). API request failed.");
			}
			catch (Exception exc) {
				exc = exc.GetBaseException();
                Log.Error ("Api", $"Error removing favorite: (Workout {workoutIdToUnfavorite}) {exc.Message} {exc.StackTrace}");
			}
			finally {
				IsFavoriteUpdating.Value = false;
			}
		}

		protected async Task GetVideoTrainer(string trainerId)
		{
			if(string.IsNullOrWhiteSpace(trainerId))
				return;

			try {
				// The trainer is assigned only when found, so a missing trainer leaves any earlier
				// value in place.
				var trainer = await Trainer.Get(fenrevioApi, trainerId, false);

				if (trainer != null)
					VideoWorkoutTrainer.Value = trainer;
			}
			catch (Exception exc) {
                Log.Error("Api", $"Error retrieving Trainer data for workout id {WorkoutId ?? "<null>"}", exc.GetBaseException());
			}
		}

		protected async Task TrySetVideoWorkoutHeaderImage()
		{
			// An existing banner is never replaced here, so calling this repeatedly downloads only
			// once.
			if (RequestedWorkout?.IsVideoWorkout () != true || BannerImage.Value != null)
				return;

			// The placeholder is used when the workout has no cover image URI.
			var bannerImageUrl = PlaceholderVideoBannerImg;
			if (!string.IsNullOrEmpty(RequestedWorkout?.CoverImageUri))
				bannerImageUrl = RequestedWorkout.CoverImageUri;
			await DownloadBannerImage(bannerImageUrl);
		}

		/// <summary>
		/// The default "placeholder" image used in this method is hosted on a public S3 bucket, so it shouldn't need an auth token.
		/// This primarily exists in case we ever decide to change the services, or even repositories, that the banner images come
		/// from in the future. Now we can simply update URLs.
		/// </summary>
		protected async Task DownloadBannerImage (string url)
		{
			if (String.IsNullOrEmpty (url))
				return;

			try {
				IsDownloadingBannerImage.Value = true;

				var result = await Akavache.BlobCache.InMemory.DownloadImageFromUrl(url);

				// So that we don't notify WPC to try to update the control on every download.
				if (BannerImage.Value == null || !result?.SequenceEqual (BannerImage.Value) == true)
					BannerImage.Value = result;
			}
			catch(Exception exc) {

				try {
					// Don't try again if the URL being used for banner images is already a placeholder.
					if (!url.Equals(PlaceholderVideoBannerImg)) {

						Log.Error("Api", $"Error retrieving video banner image for workout id {WorkoutId ?? "<null>"}", exc.GetBaseException());
						IsDownloadingBannerImage.Value = true;

						// Use S3 placeholder banner image.
						var result = await Akavache.BlobCache.InMemory.DownloadImageFromUrl(PlaceholderVideoBannerImg);

						// So that we don't notify WPC to try to update the control on every download.
						if (BannerImage.Value == null || !result?.SequenceEqual (BannerImage.Value) == true)
							BannerImage.Value = result;
					}
				}
				catch (Exception exc2) {
                    Log.Error("Api", $"Error retrieving placeholder video banner image for workout id {WorkoutId ?? "<null>"}", exc2.GetBaseException());
				}
			}
			finally {
				// This runs after either download path, so the flag is cleared even when both the
				// image and the placeholder fail.
				IsDownloadingBannerImage.Value = false;
			}
		}

		/// <summary>
		/// Workouts with no Id, or with no Title, no Metadata, 0 target value, no video,
		/// no map and no Controls are manual workouts.
		/// </summary>
		/// <returns>true, if the workout is manual, false otherwise.</returns>
		protected static bool IsConsideredManualWorkout (Workout workout)
		{
			// A null workout counts as manual through the null-conditional, so the later member
			// accesses never see null.
			if (string.IsNullOrWhiteSpace(workout?.Id))
				return true;

			// Every condition must hold; any single control, map, target value, metadata, title or
			// video id makes the workout not manual.
			if ((workout.Controls?.Count ?? 0) == 0 && !workout.IsGoogleMap && 
				workout.TargetValue.Equals (0.0) && workout.Metadata == null &&
				workout.Title == null && workout.BrightcoveVideoId == null) {

				return true;
			}

			return false;
		}

		/// <summary>
		/// Will only show an error prompt if the workout must be disallowed due to being a video workout sent to an
		/// unsupported machine.
		/// </summary>
		/// <returns><c>true</c>, if there is an error and the workout is disallowed, <c>false</c> otherwise.</returns>
		/// <param name="closeScreen">If set to <c>true</c>, closes the screen when the error dialog is dismissed.</param>
		protected bool ShowErrorIfWorkoutIncompatible (bool closeScreen = false)
		{
			// Without a console or a workout nothing can be checked, so the workout is allowed.
			if (null == localSettings?.Console || null == RequestedWorkout)
				return false;
			
			// Only video workouts are checked against the console; other workouts are never
			// blocked here.
			if (!RequestedWorkout.IsVideoWorkout ())
				return false;

			if (!localSettings.Console.CanDoWorkout (RequestedWorkout)) {
				ShowSimpleConfirmationDialog (AppStrings.error, AppStrings.incompatible_workout_error, null, false,
					(result) => {
						// The dialog callback closes the screen only when requested, regardless of
						// the dialog result.
						if (closeScreen)
							DoClose ();
					}, null, AppStrings.ok);

				return true;
			}

			return false;
		}
	}
}
