/*
 * Builds the ordered list of dashboard tiles for the console. LoadTileData finds out whether the
 * user is premium and gets tiles for the console's software number, retrying with the default
 * software number when no Workout tile comes back. For each attempt, GetTileModels wraps
 * DownloadTileModels and turns any failure into null. DownloadTileModels turns featured content
 * into tiles with workout estimates, then puts a workout-of-the-day tile in front and moves the
 * favorites and draw-map tiles into place. AlreadyLoading and CancellationSource are shared by
 * LoadTileData and CancelLoad so that a forced reload can cancel an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Refit;
using Shire.Core.Analytics;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using static Shire.Core.Util.WorkoutEstimator;
using Wolf.Core.Analytics;
using Wolf.Core.DisplayModels;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Resources;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.Util.Dashboard
{
    public class DashboardTileLoader : IDashboardTileLoader
    {
        private const string Tag = "Dashboard";
        private readonly IPreferenceResolver preferences;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IConnectivity connectivity;
        private readonly ILocalSettings localSettings;
        private readonly IBleRadioStatusService bleRadioStatusService;
        private readonly IBleConsoleService bleConsoleService;

        protected virtual bool AlreadyLoading { get;  set; }
        protected virtual CancellationTokenSource CancellationSource { get;  set; }

        public DashboardTileLoader(IPreferenceResolver preferences, IFenrevioApiService fenrevioApi, IConnectivity connectivity, ILocalSettings localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.preferences = preferences;
            this.connectivity = connectivity;
            this.localSettings = localSettings;
            // On a built-in console both BLE services stay null, and each tile built here receives
            // them as null.
            this.bleRadioStatusService = localSettings.IsBuiltIn ? null : Mvx.Resolve<IBleRadioStatusService>();
            this.bleConsoleService = localSettings.IsBuiltIn ? null : Mvx.Resolve<IBleConsoleService>();
        }

        public async Task<List<DashboardTileModel>> LoadTileData(bool isMetric, bool force)
        {
            // A forced call cancels the earlier load's token source; a plain call only logs and
            // still goes on to load.
            if (AlreadyLoading)
            {
                if (force)
                {
                    Log.Trace(Tag, "Tile load forced when previous load already in progress.");
                    CancelLoad();
                }
                else
                {
                    Log.Error(Tag, "Tile load called when previous load is already in progress.");
                }
            }

            CancellationSource = null;
            // Each call gets its own source and keeps it in a local, so the check after both
            // downloads tests this call's token even if a later call has replaced
            // CancellationSource.
            var localCancellationSource = new CancellationTokenSource();
            CancellationSource = localCancellationSource;
            AlreadyLoading = true;

            var isUserPremium = await IsUserPremium();

            var tileModels = await GetTileModels(localSettings.SoftwareNumber, isUserPremium, isMetric, force);

            // A null list (the download failed) and a list with no Workout tile both lead to a
            // second attempt with the default software number.
            if(!tileModels?.Any(tile => tile.Type == DashboardTileModel.TileType.Workout) ?? true)
            {
                tileModels = await GetTileModels(localSettings.WolfDefaultSoftwareNumber, isUserPremium, isMetric, force);
            }

            // Throws OperationCanceledException if CancelLoad ran against this call's source; in
            // that case AlreadyLoading is left true.
            localCancellationSource.Token.ThrowIfCancellationRequested();

            // When both attempts returned null, the caller gets an empty list.
            tileModels = tileModels ?? new List<DashboardTileModel>();
            AlreadyLoading = false;
            return tileModels;
        }

        protected virtual async Task<bool> IsUserPremium()
        {
            if (fenrevioApi.HasLoggedInUser){
                // A null user counts as not premium.
                return (await PopulateUserData())?.Premium ?? false;
            }
            else {
                return false;
            }
        }

        protected virtual Task<User> PopulateUserData() => User.GetMe(fenrevioApi);

        /// <summary>
        /// Returns null whenever anything fails. A cancellation is logged at trace level, other
        /// non-API errors at error level, and an ApiException is kept so that its status can be
        /// checked below.
        /// </summary>
        protected virtual async Task<List<DashboardTileModel>> GetTileModels(int softwareNumber, bool isUserPremium, bool isMetric, bool force)
        {
            ApiException error = null;
            List<DashboardTileModel> tileModels = null;

            try
            {
                var estimator = await preferences.GetEstimator();
                tileModels = await DownloadTileModels(softwareNumber, isUserPremium, isMetric, force, estimator);
            }
            catch(ApiException e)
            {
                error = e;
            }
            catch (OperationCanceledException)
            {
                Log.Trace(Tag, "Dashboard load was cancelled.");
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Error retrieving featured content for fallback softwareNumber {softwareNumber}", e.GetBaseException());
            }

            IWolfAnalytics reporter;
            // Only a 404 is reported, and only if an analytics service resolves; any other API
            // error just yields null.
            if (error != null && error.StatusCode == HttpStatusCode.NotFound && Mvx.TryResolve(out reporter))
            {
                await reporter.MissingDashboardTiles(softwareNumber);
            }

            return tileModels;
        }

        /// <summary>
        /// The workout-of-the-day step runs last because it inserts into and reorders the list
        /// built by ConvertContentToTiles.
        /// </summary>
        protected virtual async Task<List<DashboardTileModel>> DownloadTileModels(int softwareNumber, bool isUserPremium, bool isMetric, bool force, IWorkoutEstimator estimator)
        {
            var equipmentFeaturedContent = await EquipmentFeaturedContent.Get(fenrevioApi, softwareNumber, force);
            var tileModels = await ConvertContentToTiles(isMetric, isUserPremium, equipmentFeaturedContent, estimator);
            await ConvertWotD(isMetric, isUserPremium, softwareNumber, force, tileModels, estimator);
            return tileModels;
        }

        protected virtual async Task<List<DashboardTileModel>> ConvertContentToTiles(bool isMetric, bool isUserPremium, List<EquipmentFeaturedContent> equipmentFeaturedContent, IWorkoutEstimator estimator)
        {
            // Blank ids are left out so that all linked workouts are fetched in one call.
            var workoutIds = equipmentFeaturedContent.Where(x => !string.IsNullOrWhiteSpace(x.WorkoutId)).Select(x => x.WorkoutId).ToList();
            var workouts = await Workout.GetWorkouts(fenrevioApi, workoutIds);
            var tileModels = new List<DashboardTileModel>();
            foreach (var fc in equipmentFeaturedContent)
            {
                // A non-blank dashboard label is uppercased. If there is none and the user may run
                // the item, the description is used as it is, or, if that is blank too, the
                // uppercased featured program or featured workout string. If the user may not run
                // the item, the title stays null.
                var label = string.IsNullOrWhiteSpace(fc.DashboardLabel) ? null : fc.DashboardLabel.ToUpper();
                DashboardTileModel.TileType tileType = DashboardTileModel.GetTileType(fc.WorkoutId, fc.NavigationType);
                var userCanRun = EquipmentFeaturedContent.UserCanAccess(fc.UserType, isUserPremium);

                if(userCanRun && label == null)
                {
                    var featuredString = tileType == DashboardTileModel.TileType.Program ? AppStrings.dashboard_tile_featured_program : AppStrings.dashboard_tile_featured_workout;
                    label = string.IsNullOrWhiteSpace(fc.Description) ? featuredString.ToUpper() : fc.Description;
                }

                tileModels.Add(await ConvertContentToTile(isMetric, fc, workouts, label, tileType, userCanRun, estimator));
            }

            // The fetched workouts are disposed only after every tile has been built from them.
            workouts.ForEach(x => x.Dispose());
            workouts?.Clear();

            return tileModels;
        }

        /// <summary>
        /// A tile whose workout id is blank or was not among the fetched workouts gets no
        /// WorkoutDisplay.
        /// </summary>
        protected async Task<DashboardTileModel> ConvertContentToTile (bool isMetric, EquipmentFeaturedContent content, List<Workout> workouts, string tileTitle, DashboardTileModel.TileType tileType, bool isAvailable, IWorkoutEstimator estimator)
        {
            var tileModel = new DashboardTileModel(connectivity, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
            {
                Description = content.Title,
                Title = tileTitle,
                WorkoutId = content.WorkoutId,
                ImageUrl = content.ImageUrl,
                Type = tileType,
                IsAvailable = isAvailable,
                IsMetric = isMetric
            };
            if (!string.IsNullOrWhiteSpace(content.WorkoutId))
            {
                var workout = workouts?.FirstOrDefault(w => w.Id == content.WorkoutId);
                if (workout != null)
                {
                    var workoutEstimates = await workout.EstimateWorkoutStats(preferences, isMetric, estimator);
                    tileModel.WorkoutDisplay = new WorkoutDisplayModel(workout, workoutEstimates, isMetric);
                }
            }

            return tileModel;
        }

        /// <summary>
        /// Does nothing when no Workout tile exists. Otherwise it fetches one workout of the day,
        /// estimates its stats and inserts its tile at index 0, then moves Favorites to index 4 and
        /// DrawMap to index 5 and gives the first tile a start button. If estimating fails, that
        /// tile is skipped and logged. Any other failure is logged and the first tile is copied as
        /// a workout of the day instead, and in that case no start button is set.
        /// </summary>
        protected virtual async Task ConvertWotD(bool isMetric, bool isUserPremium, int softwareNumber, bool force, List<DashboardTileModel> tileModelData, IWorkoutEstimator estimator)
        {
            try
            {
                if (!tileModelData?.Any(tile => tile.Type == DashboardTileModel.TileType.Workout) ?? true)
                {
                    return;
                }

                var wotdType = preferences.ConsoleType.GetWotdType();
                var wotdList = new List<WorkoutOfTheDay>();
                var dailyWorkout = await WorkoutOfTheDay.Get(fenrevioApi, wotdType, softwareNumber, true, force, true);
                wotdList.Add(dailyWorkout);

                foreach (var wotd in wotdList)
                {
                    try
                    {
                        var wotdEstimates = await wotd.Workout.EstimateWorkoutStats(preferences, isMetric, estimator);
                        var tileModel = MakeTileModel(wotd, wotdEstimates, isMetric);
                        tileModelData?.Insert(0, tileModel);
                    }
                    catch (Exception e)
                    {
                        Log.Error(Tag, $"Failed to add workout to tileModelData.  Exception: {e.GetBaseException()}");
                    }
                    finally
                    {
                        // The workout of the day is disposed whether its tile was added or not.
                        wotd?.Dispose();
                    }
                }

                // Favorites is placed before DrawMap. With Favorites at index 6 and DrawMap at
                // index 7, the first call passes 6 and 4 to Swap, and the second passes 7 and 5.
                MoveTileToIndex(DashboardTileModel.TileType.Favorites, 4, tileModelData);

                MoveTileToIndex(DashboardTileModel.TileType.DrawMap, 5, tileModelData);

                var firstTile = tileModelData?.FirstOrDefault();
                if (firstTile != null)
                {
                    firstTile.HasStartButton = true;
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Error retrieving WotD - {e.GetBaseException()}");
                DuplicateFeaturedAsWotD(tileModelData, isMetric);
            }
        }

        /// <summary>
        /// The category is the enum member name of the workout's category, and the title is the
        /// uppercased workout-of-the-day string.
        /// </summary>
        protected virtual DashboardTileModel MakeTileModel (WorkoutOfTheDay wotd, WorkoutEstimator.Stats wotdEstimates, bool isMetric)
        {
            return new DashboardTileModel(connectivity, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
            {
                WorkoutId = wotd.Workout.Id,
                Type = DashboardTileModel.TileType.Workout,
                IsAvailable = true,
                ImageUrl = wotd.ImageUri,
                Description = wotd.Workout.Title,
                Title = AppStrings.dashboard_wotd_tile_title.ToUpper(),
                WorkoutDisplay = new WorkoutDisplayModel(wotd.Workout, wotdEstimates, isMetric),
                ErrorImageResourceName = "error_workout_img",
                IsMetric = isMetric,
                Category = Enum.GetName(typeof(Workout.WorkoutCategory), wotd.Workout.Category())
            };
        }

        /// <summary>
        /// Puts a copy of tile 0 in front as a workout-of-the-day tile that shares the original's
        /// WorkoutDisplay object; an empty list is left as it is.
        /// </summary>
        protected virtual void DuplicateFeaturedAsWotD (List<DashboardTileModel> tileModelData, bool isMetric)
        {
            if (tileModelData.Count < 1)
            {
                return;
            }

            var featured = tileModelData[0];

            tileModelData.Insert(0, new DashboardTileModel(connectivity, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
            {
                WorkoutId = featured.WorkoutId,
                Type = DashboardTileModel.TileType.Workout,
                IsAvailable = true,
                ImageUrl = featured.ImageUrl,
                Description = featured.Description,
                Title = AppStrings.dashboard_wotd_tile_title.ToUpper(),
                WorkoutDisplay = featured.WorkoutDisplay,
                IsMetric = isMetric
            });
        }

        public void CancelLoad()
        {
            CancellationSource?.Cancel();
        }

        /// <summary>
        /// Does nothing if the list is null, if the index is past its end, if the tile at the index
        /// already has the type, or if no tile has the type. Otherwise the position of the first
        /// tile of that type and the target index go to Swap.
        /// </summary>
        private static void MoveTileToIndex(DashboardTileModel.TileType type, int index, List<DashboardTileModel> tileModelData)
        {
            if (tileModelData != null && index < tileModelData.Count)
            {
                var tile = tileModelData[index];
                if (tile?.Type != type)
                {
                    var foundTile = tileModelData.FirstOrDefault(x => x.Type == type);
                    if (foundTile != null)
                    {
                        var tileIndex =
                tileModelData.IndexOf(foundTile);
                        tileModelData.Swap(tileIndex, index);
                    }
                }
            }
        }
    }
}
