/*
 * Loads one workout category from a name and a JSON list of workout ids and lists its workouts for
 * binding. Init fetches the workouts through the API, wraps each in a CategoryWorkoutModel loaded
 * with the unit and estimator preferences, then publishes the list and clears Loading. Fetch
 * failures are logged and answered by a dialog whose action closes this view. Choosing a workout
 * opens the pre-workout screen for it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using MoreLinq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Newtonsoft.Json;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialog;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Core.ViewModels.Library
{
	public class CategoryViewModel : BaseViewModel
	{
		const string Tag = "Category";
		private readonly IPreferenceResolver preferences;
		private readonly IFenrevioApiService fenrevioApiService;

		public CategoryViewModel(ILocalSettings localSettings, IPreferenceResolver preferences, IFenrevioApiService fenrevioApiService) : base(localSettings)
		{
			this.preferences = preferences;
			this.fenrevioApiService = fenrevioApiService;
		}
        
        public class NavObject
        {
            public string Name { get; set; }
            public string WorkoutIds { get; set; }
        }

		private string _title;
		public string Title
		{
			get
			{
				// Init must set _title before this is read, since ToUpper is called on it.
				return _title.ToUpper();
			}
		}

		public ICommand ShowWorkoutCommand
		{
			get { return new MvxCommand<CategoryWorkoutModel>(DoShowWorkout); }
		}

		public INCList<CategoryWorkoutModel> Workouts = new NCList<CategoryWorkoutModel>();
		public readonly INC<bool> Loading = new NC<bool>();


		async public Task Init(NavObject group)
		{
			_title = group.Name;
			Loading.Value = true;
			// WorkoutIds must hold a JSON array of strings, such as ["a","b"].
			var workoutIds = JsonConvert.DeserializeObject<List<string>>(group.WorkoutIds);

			var workouts = await fetchWorkouts(workoutIds);

			// A null result means fetchWorkouts already showed an error dialog. Init stops here,
			// leaving Loading true and Workouts as they were.
			if (workouts == null) { return; }

			var isMetric = await preferences.IsMetric();
			var estimator = await preferences.GetEstimator();

			var workoutModels = new List<CategoryWorkoutModel>();
			foreach (var w in workouts)
			{
				var model = new CategoryWorkoutModel(w, null);

				// A failure loading one workout's data is logged, and the model is still added, so
				// one bad workout does not empty the list.
				try
				{
					await model.LoadWorkoutData(preferences, isMetric, estimator);
				}
				catch (Exception ex)
				{
					Log.Error(Tag, "Category WorkoutData loading failed", ex);
				}

				workoutModels.Add(model);
			}

			Workouts.Value = workoutModels;
			Loading.Value = false;
		}

		/// <summary>
		/// Every failure returns null. HttpRequestException, WebException and ConnectivityException
		/// show the no-wifi dialog. Any other exception shows the category load error dialog
		/// instead, because the general catch comes last.
		/// </summary>
		private async Task<List<Workout>> fetchWorkouts(List<string> workoutIds)
		{
			try
			{
				return await Workout.GetWorkouts(fenrevioApiService, workoutIds);
			}
			catch (HttpRequestException ex)
			{
				Log.Error(Tag, "Category WorkoutData loading failed", ex);
				showNoWifiDialog();

			}
			catch (WebException ex)
			{
				Log.Error(Tag, "Category WorkoutData loading failed", ex);
				showNoWifiDialog();
			}
			catch (ConnectivityException ex)
			{
				Log.Error(Tag, "Category WorkoutData loading failed", ex);
				showNoWifiDialog();
			}
			catch (Exception ex)
			{
				Log.Error(Tag, "Category WorkoutData loading failed", ex);
				ShowSimpleConfirmationDialog(AppStrings.library_category_load_error_title.ToUpper(),
                 AppStrings.library_category_load_error,
                 DoClose, 
                 string.Empty, AppStrings.close.ToUpper());
			}
			return null;
		}

		private void showNoWifiDialog()
		{
		    ShowSimpleConfirmationDialog(AppStrings.default_no_wifi_title.ToUpper(),
                AppStrings.default_no_wifi_description,
                DoClose,
                string.Empty, AppStrings.close.ToUpper());
        }

		public override async Task OnViewShown()
		{
			await base.OnViewShown();
			// Runs after the base handler has finished showing the view.
			RegisterForStartButton();
		}

		private void DoShowWorkout(CategoryWorkoutModel workout)
		{
            // Navigates with the chosen model's id and the Category source.
            ShowViewModel<PreWorkoutViewModel>(new PreWorkoutViewModel.NavObject
            {
                WorkoutId = workout.WorkoutId,
                WorkoutSource = WorkoutSource.Category,
                DashboardIndex = -1

            });
		}
	}
}
