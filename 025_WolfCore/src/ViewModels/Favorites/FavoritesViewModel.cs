/*
 * Loads the user's favorite workouts, keeps only manual, pace, interval and interactive ones, and
 * lets the user start one. OnViewShown and the swipe-refresh command both run BeginFetchFavorites
 * on a worker thread, and the ForceRefresh flag is set only around the refresh path so that fetch
 * asks Favorite.Get to bypass cached data. LoadingFavorites, FavoritesList and ErrorMessage are
 * the bindable state the fetch updates, and NoFavorites is derived from the first two. Starting a
 * workout checks the Bluetooth connection prompt first, then navigates to PreWorkoutViewModel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Models;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Favorites
{
    public class FavoritesViewModel : BaseViewModel
    {
        /// <summary>
        /// True only while RefreshFavorites awaits its fetch. It is read by BeginFetchFavorites as
        /// the force argument.
        /// </summary>
        private bool ForceRefresh;

        public readonly INCList<Workout> FavoritesList;
        public readonly INC<bool> LoadingFavorites;
        public readonly INC<string> ErrorMessage;

        private readonly IFenrevioApiService api;

        public bool IsMetric => localSettings.IsMetric;

        /// <summary>
        /// A null list also counts as empty, so this is true when loading has ended with no list at
        /// all, as after a failed first fetch.
        /// </summary>
        [DependsOn(nameof(LoadingFavorites), nameof(FavoritesList))]
        public bool NoFavorites => LoadingFavorites.Value == false && (FavoritesList.Value?.Count ?? 0) < 1; // uses count because FavoritesList could be empty list

        public ICommand StartWorkoutCommand
        {
            // Each read builds a new command instance.
            get { return new MvxCommand<FavoriteWorkoutCellModel>(DoStartWorkout); }
        }

        public IMvxAsyncCommand SwipeRefresh
        {
            get { return new MvxAsyncCommand(RefreshFavorites); }
        }

        public WorkoutEstimator WorkoutEstimator
        {
            get;
            private set;
        }

        public FavoritesViewModel(ILocalSettings localSettings, IFenrevioApiService api, IWorkoutEstimationCache estimationCache) : base(localSettings)
        {
            FavoritesList = new NCList<Workout>();
            LoadingFavorites = new NC<bool>();
            ErrorMessage = new NC<string>();

            this.api = api;

            // Without an authenticated user, or without a weight or height, the estimator gets
            // these fixed defaults instead.
            var user = api?.CurrentlyAuthenticatedUser;
            var weight = user?.Weight ?? 83.91;
            var height = user?.Height ?? 1.70180;
            WorkoutEstimator = WorkoutEstimator.Factory(localSettings?.Console, weight, height, cache: estimationCache);
        }

        public override void Dispose()
        {
            base.Dispose();

            FavoritesList.Value?.Clear();
        }

        public async override Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();

            // The indicator is raised only on the first showing, or kept if already raised. Later
            // showings refetch while the existing list stays on screen.
            LoadingFavorites.Value = LoadingFavorites.Value || viewShownCount == 1; // cached data will show on first fetch

            await Task.Run(BeginFetchFavorites);
        }

        private async Task BeginFetchFavorites()
        {
            try
            {
                FavoritesList.Value = await Favorite.Get<Workout>(api, Favorite.Model.Workouts, force: ForceRefresh);

                // If Get returns null, Where throws ArgumentNullException, which the catch below
                // turns into the load error message.
                FavoritesList.Value = FavoritesList.Value.Where((x) => { return x.Type == Workout.WorkoutType.Manual || x.Type == Workout.WorkoutType.Pace || x.Type == Workout.WorkoutType.Interval || x.Type == Workout.WorkoutType.Interactive; }).ToList(); // only show these types
            }
            catch (Exception e)
            {
                Log.Error("Api", "Error loading favorites", e.GetBaseException());

                ErrorMessage.Value = AppStrings.favorites_load_error;
            }
            finally
            {
                // Runs after both success and failure, so the loading state never stays raised
                // after a fetch.
                LoadingFavorites.Value = false;
            }
        }

        void DoStartWorkout(FavoriteWorkoutCellModel workout)
        {
            // A missing cell or a blank ID is logged and nothing else happens.
            if (workout == null || string.IsNullOrWhiteSpace(workout.ID))
            {
                Log.Error("Workout", "Cannot start workout with null ID.");
                return;
            }

            // When this returns true, the connect prompt is handled instead and no navigation
            // happens.
            if (ShowBLEConnectIfNeeded())
            {
                return;
            }

            var navObject = new PreWorkoutViewModel.NavObject
            {
                WorkoutId = workout.ID,
                WorkoutSource = WorkoutSource.Favorites,
                DashboardIndex = -1
            };

            ShowViewModel<PreWorkoutViewModel>(navObject);
        }

        /// <summary>
        /// Clears the visible list, then forces a fresh fetch. Because BeginFetchFavorites catches
        /// its own exceptions, ForceRefresh is reset even when the fetch fails.
        /// </summary>
        private async Task RefreshFavorites()
        {
            FavoritesList.Value?.Clear();
            ForceRefresh = true;

            await Task.Run(BeginFetchFavorites);

            ForceRefresh = false;
        }
    }
}
