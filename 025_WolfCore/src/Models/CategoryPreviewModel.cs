/*
 * Builds a preview row for one workout group. When LoadWorkoutData runs, the first
 * NumberOfPreviewWorkouts workouts become CategoryWorkoutModel items, and selecting any item opens
 * the pre-workout screen through DoWorkoutSelected. ShowAll opens the full category view with the
 * group's name and workout ids. Name and both navigation paths read the constructor's group
 * directly, so it has to be non-null before any of them is used.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.ConsoleWorkouts;
using fenreVio.Logger;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;
using Newtonsoft.Json;
using ShireViewParams = Shire.Core.ShireMvx.ShireViewParams;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core;
using Shire.Core.Util;
using Wolf.Core.ViewModels.Library;

namespace Wolf.Core.Models
{
    public class CategoryPreviewModel : BaseViewModel
    {
        Group group = null;
        public const int NumberOfPreviewWorkouts = 10;

        public List<Workout> Workouts { get; private set; } = null;
        public string Name => group.Name;
        public ICommand ShowAll => new MvxCommand(NavigateToCategoryView);

        public INCList<CategoryWorkoutModel> WorkoutModels = new NCList<CategoryWorkoutModel>();

        public CategoryPreviewModel(ILocalSettings localSettings, List<Workout> workouts, Group group) : base(
            localSettings)
        {
            this.group = group;
            Workouts = workouts;
        }

        /// <summary>
        /// Estimates run one after another. Each item catches its own estimation failure, so one
        /// bad workout keeps its values at zero but does not stop the loop.
        /// </summary>
        public async Task LoadWorkoutData(IPreferenceResolver preferences, bool? isMetric = null, IWorkoutEstimator estimator = null)
        {
            List<CategoryWorkoutModel> tempWorkoutModels = new List<CategoryWorkoutModel>();
            var resultWorkouts = Workouts.Take(NumberOfPreviewWorkouts);

            foreach (var workout in resultWorkouts)
            {
                var workoutModel = new CategoryWorkoutModel(workout, DoWorkoutSelected);
                await workoutModel.LoadWorkoutData(preferences, isMetric, estimator);
                tempWorkoutModels.Add(workoutModel);
            }

            // Publishing the finished list in one assignment gives bound views a single update
            // rather than one update per item.
            WorkoutModels.Value = tempWorkoutModels;
        }

        void NavigateToCategoryView()
        {
            // The id list reaches the category view as a JSON string inside the navigation object.
            var workoutIdsJson = JsonConvert.SerializeObject(group.WorkoutIds);
            ShowViewModel<CategoryViewModel>(new CategoryViewModel.NavObject() { Name = group.Name, WorkoutIds = workoutIdsJson});
        }

        void DoWorkoutSelected(string workoutId)
        {
            // Opens the pre-workout screen without animating the transition or its later close,
            // tagging the launch with WorkoutSource.Category and DashboardIndex -1.
            var bundle = ShireViewParams.AnimateTransition(false);
            bundle = bundle.AnimateClose(false);
            ShowViewModel<PreWorkoutViewModel>(new PreWorkoutViewModel.NavObject{ WorkoutId = workoutId, WorkoutSource = WorkoutSource.Category, DashboardIndex = -1 }, bundle);
        }

        public override void Dispose()
        {
            // Clears the bound list before the base dispose runs.
            WorkoutModels.Value = null;
            base.Dispose();
        }
    }
}
