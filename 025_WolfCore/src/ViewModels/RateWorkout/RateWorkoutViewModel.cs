/*
 * Shows a workout's average rating and the current user's rating, lets the user pick a star
 * rating, and saves it. Picking a rating updates UserWorkoutRating and starts SendRatingToApi.
 * That method saves the rating, reloads both ratings through UpdateRatingFromApi, reports
 * analytics and may ask for an app review. RatingLoading is shared state: it blocks overlapping
 * saves and disables opening the rating window while a save runs.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Analytics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.Analytics;
using System.Diagnostics.Contracts;

namespace Wolf.Core.ViewModels.RateWorkout
{
    public class RateWorkoutViewModel : BaseViewModel
    {
        /// <summary>
        /// Ratings at or above this value, so 4 or 5 stars, trigger the app review request.
        /// </summary>
        private const int RequiredRatingToRequestAppReview = 4;

        private readonly IFenrevioApiService fenrevioApi;
        protected readonly IWolfAnalytics analytics;
        /// <summary>
        /// Guards the check-and-set of RatingLoading so that two concurrent saves cannot both
        /// start.
        /// </summary>
        private readonly object ratingSaveLock = new object();

        public string WorkoutId { get; set; }

        public ICommand CloseRatingWindow => new MvxCommand(ShouldShowRatingWindow.SetFalse);

        public ICommand OpenRatingWindow => new MvxCommand(ShouldShowRatingWindow.SetTrue, () => AllowRating && !RatingLoading.Value);

        public ICommand SetPopupRating => new MvxCommand<int>(DoSetPopupRating, x => AllowRating);

        public bool AllowRating { get; set; } = true;

        private Workout Workout { get; set; }
        public readonly INC<double> AvgWorkoutRating = new NC<double>();
        public BooleanCycle RatingLoading = new BooleanCycle(false);
        public BooleanCycle ShouldShowRatingWindow = new BooleanCycle(false);
        public readonly INC<int> UserWorkoutRating = new NC<int>();
        public BooleanCycle WorkoutRatingSaveError = new BooleanCycle(false);

        public RateWorkoutViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IWolfAnalytics analytics = null)
            : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.analytics = analytics;
        }

        /// <summary>
        /// Choosing the rating already held is ignored. Otherwise the save runs in the background
        /// without being awaited. Its failures are caught inside SendRatingToApi.
        /// </summary>
        private void DoSetPopupRating(int starRating)
        {
            if (UserWorkoutRating.Value == starRating) return;

            UserWorkoutRating.Value = starRating;
            Task.Run(SendRatingToApi);
        }

        /// <summary>
        /// Same as DoSetPopupRating, but the caller can await the save.
        /// </summary>
        public async Task DoSetPopupRatingAsync(int starRating)
        {
            if (UserWorkoutRating.Value == starRating) return;

            UserWorkoutRating.Value = starRating;
            await SendRatingToApi();
        }

        /// <summary>
        /// Fetches the workout, then refetches it if a different id holds its ratings. If a fetch
        /// throws, Workout keeps its previous value. The finally block always publishes both
        /// ratings, using 0 when nothing is known, and clears RatingLoading.
        /// </summary>
        public async Task UpdateRatingFromApi()
        {
            if (string.IsNullOrWhiteSpace(WorkoutId)) return;

            string workoutIdToGetRatingFor = null;

            try
            {
                Workout = await Workout.Get(fenrevioApi, WorkoutId, true);
                workoutIdToGetRatingFor = await Workout.DetermineWorkoutIdToUse(fenrevioApi);
                if (Workout.Id != workoutIdToGetRatingFor)
                    Workout = await fenreVio.Api.DataObjects.Workout.Get(fenrevioApi, workoutIdToGetRatingFor, true);
            }
            catch (Exception exception)
            {
                Log.Trace("Workout", $"Could not fetch workout {WorkoutId} - workoutIdToGetRatingFor {workoutIdToGetRatingFor}: {exception.Message}");
            }
            finally
            {
                AvgWorkoutRating.Value = Workout?.Ratings?.Average ?? 0;
                UserWorkoutRating.Value = Workout?.Ratings?.CurrentUser ?? 0;
                RatingLoading.SetFalse();
            }
        }

        private async Task SendRatingToApi()
        {
            if (string.IsNullOrWhiteSpace(WorkoutId)) return;

            // A call that arrives while a save is in flight returns here without sending anything.
            lock (ratingSaveLock)
            {
                if (RatingLoading.Value) return;
                RatingLoading.SetTrue();
            }

            ShouldShowRatingWindow.SetFalse();

            string workoutIdToSetRatingFor = null;
            var rating = UserWorkoutRating.Value;

            try
            {
                workoutIdToSetRatingFor = await Workout.DetermineWorkoutIdToUse(fenrevioApi);
                await fenreVio.Api.DataObjects.Workout.SetWorkoutRating(fenrevioApi, workoutIdToSetRatingFor, rating);
                // On success this call also clears RatingLoading through its finally block, so
                // only the failure path clears it explicitly.
                await UpdateRatingFromApi();
                UserWorkoutRating.Value = rating;
                // An analytics failure is logged on its own, so it neither flags a save error nor
                // skips the review prompt.
                try
                {
                    if (analytics != null) await analytics.RatedWorkout(Workout, rating);
                }
                catch (Exception analyticsException)
                {
                    Log.Trace("Workout", $"Could not report workout rating for {workoutIdToSetRatingFor}: {analyticsException.Message}");
                }
                PromptUserForAppRatingIfAppropriate(rating);
            }
            catch (Exception exception)
            {
                Log.Trace("Workout", $"Could not update workout rating for {workoutIdToSetRatingFor}: {exception.Message}");
                WorkoutRatingSaveError.SetTrue();
                RatingLoading.SetFalse();
            }
        }

        private void PromptUserForAppRatingIfAppropriate(int workoutRating)
        {
            // The prompt is skipped when no IAppReviewService is registered. A 3-star rating never
            // prompts.
            if (workoutRating >= RequiredRatingToRequestAppReview && Mvx.TryResolve<IAppReviewService>(out var appReviewService))
                appReviewService.RequestReview();
        }
    }
}
