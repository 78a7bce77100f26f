/*
 * Turns a drawn map route into a saved custom workout, then opens the pre-workout screen for it.
 * Init must run first: it reads the title and deserializes the workout controls and route
 * coordinates from the navigation JSON. The save command fills in the controls from the
 * coordinates through the elevation-gain service when none were passed, builds the Workout,
 * creates it through the API and, on success, navigates with the returned id. IsSaving, SaveError
 * and SaveSuccessful hold the save state, and the DependsOn properties derive the indicator and
 * button state from them.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Shire.Core.Services;
using fenreVio.Api;
using System.Collections.Generic;
using Newtonsoft.Json;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Collections;
using Wolf.Core.Analytics;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.Maps;
using Wolf.Core.Services;
using Wolf.Core.ControlModels;
using Wolf.Core.ViewModels.PreWorkout;
using LatLng = fenreVio.Api.Google.LatLng;

namespace Wolf.Core.ViewModels.DrawMap
{
	public class SaveDrawMapViewModel : BaseViewModel
	{
		public class NavObject
		{
			public string WorkoutTitle { get; set; }
			public string JsonControls { get; set; }
			public string JsonLatLng { get; set; }
		}

		List<Workout.Control>	workoutControls;
		List<LatLng>			workoutCoordinates;
		readonly IFenrevioApiService _api;
		readonly IElevationGainWorkoutControlService _elevationGainWorkoutControlService;
		readonly IWolfAnalytics _analytics;
		readonly IPreferenceResolver _preferences;
		
		/// <summary>
		/// The indicator stays up after a successful save, until the view changes.
		/// </summary>
		[DependsOn("IsSaving", "SaveSuccessful")]
		public bool ShowActivityIndicator { get { return IsSaving.Value || SaveSuccessful.Value; } }
		/// <summary>
		/// Enabled only for a non-blank title while no save is running.
		/// </summary>
		[DependsOn("WorkoutTitle", "IsSaving")]
		public bool SaveButtonEnabled { get { return !string.IsNullOrWhiteSpace(WorkoutTitle.Value) && !IsSaving.Value; } }

		/// <summary>
		/// The save screen's toolbar: its back button and title.
		/// </summary>
		public ToolbarItemType ToolbarItems => ToolbarItemType.Back | ToolbarItemType.Title;

		public readonly INC<string> WorkoutTitle = new NC<string> ();
		public readonly INC<string> WorkoutDescription = new NC<string> ();
        public const int MaxWorkoutDescriptionLength = 1500;

		public readonly INC<Boolean> IsSaving = new NC<Boolean>();
		public readonly INC<Boolean> SaveError = new NC<Boolean>();
		public readonly INC<Boolean> SaveSuccessful = new NC<Boolean>();

		public SaveDrawMapViewModel(ILocalSettings settings, IFenrevioApiService api, IWolfAnalytics analytics, IElevationGainWorkoutControlService elevationGainWorkoutControlService, IPreferenceResolver preferences)
			: base(settings)
		{
			this._api = api;
			this._analytics = analytics;
			this._elevationGainWorkoutControlService = elevationGainWorkoutControlService;
			this._preferences = preferences;
		}

		public void Init(NavObject nav)
		{
			WorkoutTitle.Value = nav.WorkoutTitle;

			// A blank JSON string leaves the list unassigned, so it stays null.
			if (!string.IsNullOrWhiteSpace(nav.JsonControls))
				workoutControls = JsonConvert.DeserializeObject<List<Workout.Control>>(nav.JsonControls);
			if (!string.IsNullOrWhiteSpace(nav.JsonLatLng))
				workoutCoordinates = JsonConvert.DeserializeObject<List<LatLng>>(nav.JsonLatLng);
		}
        [DependsOn("WorkoutDescription")]
        void DoCheckWorkoutDescriptionLength()
        {

            // For example, a 1600-character description is cut to its first 1500. The trimmed
            // value is exactly at the limit, so a repeated check leaves it as it is.
            if (WorkoutDescription.Value.Length > MaxWorkoutDescriptionLength)
            {
                WorkoutDescription.Value = WorkoutDescription.Value.Substring(0, MaxWorkoutDescriptionLength);
            }
        }

        public override async System.Threading.Tasks.Task OnViewShown()
		{
			await base.OnViewShown();
			RegisterForStartButton();
		}
		async System.Threading.Tasks.Task DoSaveWorkoutAsync()
		{
			IsSaving.Value = true;
			SaveError.Value = false;

			// No controls came with the navigation, so they are computed from the drawn
			// coordinates. With no coordinates the result is null and the save ends with SaveError
			// set.
			if (workoutControls.CountSafe() == 0)
			{
				try
				{
				var result = workoutCoordinates.CountSafe() > 0
					? await _elevationGainWorkoutControlService.CalculateElevationGainAndWorkoutControls(
						workoutCoordinates,
						await _preferences.IsMetric())
				    : null;

				if (result != null)
					workoutControls = result.WorkoutControls.ToList();
				else
				{
					SaveError.Value = true;
					IsSaving.Value = false;
					return;
				}
				}
				catch (Exception e)
				{
					fenreVio.Logger.Log.Error("DrawMap", $"Exception thrown while calculating draw map workout controls - {e.Message}", null);
					SaveError.Value = true;
					IsSaving.Value = false;
					return;
				}
			}

			// TargetValue is taken from the At of the last control, with seconds as its unit.
			var workout = new Workout
			{
				Title = WorkoutTitle.Value,
				Description = WorkoutDescription.Value,
				Type = Workout.WorkoutType.Custom,
				Controls = workoutControls,
				Created = DateTime.UtcNow,
				Target = Workout.TargetType.Seconds,
				TargetValue = workoutControls.Last().At,
				Geo = new Workout.GeoSet
				{
					Path = new Workout.Path
					{
						Coordinates = workoutCoordinates?.Select(x => new List<double> { x.Lng, x.Lat }).ToList(),
					}
				}
			};

			string savedWorkoutId = null; // Create answers the id the service gave the workout
			try
			{
				savedWorkoutId = await workout.Create(_api);
				SaveSuccessful.Value = true;
			}
			catch (Exception e)
			{

				// Walks the inner-exception chain so the log holds every nested message, one per
				// line, outermost first.
				Exception exception = e;
				var exceptionMessageBuilder = new StringBuilder();
				exceptionMessageBuilder.AppendLine(e.Message);
				while (exception.InnerException != null)
				{
					exceptionMessageBuilder.AppendLine(exception.InnerException.Message);
					exception = exception.InnerException;
				}

				fenreVio.Logger.Log.Error("DrawMap", $"Exception thrown while saving draw map workout - {exceptionMessageBuilder}", null);
				SaveError.Value = true;
			}

			// Cleared after both success and failure, before any navigation.
			IsSaving.Value = false;


			// savedWorkoutId is only non-null when Create did not throw, and that is exactly when
			// SaveError stays false.
			if (!SaveError.Value)
			{
				_analytics?.SavedDrawMap();
				var nav = new PreWorkoutViewModel.NavObject
			    {
                    WorkoutId = savedWorkoutId,
					WorkoutSource = WorkoutSource.DrawMap,
			        DashboardIndex = -1
			    };
                ShowViewModel<PreWorkoutViewModel>(nav);
			}
		}

		#region Commands

		/// <summary>
		/// Each get builds a new command instance.
		/// </summary>
		public IMvxAsyncCommand SaveWorkout => new MvxAsyncCommand(DoSaveWorkoutAsync);
		public ICommand BackPressed => new MvxCommand(DoClose);
        public MvxCommand CheckWorkoutDescriptionLength => new MvxCommand(DoCheckWorkoutDescriptionLength);

        #endregion

    }
}
