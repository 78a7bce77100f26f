/*
 * Activity for CategoryViewModel that lists a category's workouts in a grid. SetupView finds the
 * back button, title and grid, and gives the grid a CategoryAdapter that creates CategoryWorkout
 * views. It sizes the row spacing from the screen width, then binds the back button to
 * CloseViewModel, item clicks to ShowWorkoutCommand and the items to Workouts.Value. CleanUp
 * releases the grid.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Shire.Android;
using Shire.Core;
using MvvmCross.Platform.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using Wolf.Core.ViewModels;
using Wolf.Core.Models;
using Wolf.Core.ViewModels.Library;
using Wolf.Android;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using fenreVio.Extensions;
using Wolf.Android.Controls.MvxBindings;
using MvvmCross.Binding.Droid.Views;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Wolf.Android.Views.Library.Tablet
{
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode, Theme = "@style/LightNoActionBarTheme")]
    public class CategoryView : BaseActivity<CategoryViewModel>
    {
	    MvxGridView gridView;

	    protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.view_category_tablet;
            }
        }

        protected override void SetupView()
        {
	        base.SetupView();

			var btnBack = FindViewById<ImageButton>(Resource.Id.back_button);

			var textView = FindViewById<FenrevioTextView>(Resource.Id.textView4);

            var googleMargin = FindViewById<View>(Resource.Id.google_segment);
			
			gridView = FindViewById<MvxGridView>(Resource.Id.workout_list);
            // The adapter shares the activity's binding context and is set before Apply, so the
            // bound workouts flow through it.
            gridView.Adapter = new CategoryAdapter(this, BindingContext as global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext);
            gridView.SetVerticalSpacing(GetVerticalSpacing());

			var set = this.CreateBindingSet<CategoryView, CategoryViewModel>();
			set.Bind(btnBack).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(btnBack)).To(vm => vm.CloseViewModel);
			set.Bind(textView)
			   .For(x => x.Text)
			   .To(vm => vm.Title);
			set.Bind(gridView)
			   .For(x => x.ItemsSource)
			   .To(vm => vm.Workouts.Value)
			   .OneWay();
			set.Bind(gridView)
			   .For(Shire.Android.Controls.MvxBindingHelpers.ItemClickEvent(gridView))
			   .To(vm => vm.ShowWorkoutCommand);
			// The grid and google_segment react to the same Loading flag through opposite
			// converters, so one shows while the other hides.
			set.Bind(gridView)
			   .For(x => x.Visibility)
			   .To(vm => vm.Loading)
			   .OneWay()
			   .WithConversion("InvertedVisibility");
			set.Bind(googleMargin)
			   .For(x => x.Visibility)
			   .To(vm => vm.Loading)
			   .OneWay()
			   .WithConversion("Visibility");
			set.Apply();
        }

        protected override void CleanUp()
        {
	        base.CleanUp();

	        // The null check plus the reset keep a second CleanUp from disposing the grid again.
	        if (gridView != null)
	        {
		        gridView.Dispose();
		        gridView = null;
	        }
        }

		/// <summary>
		/// Makes the vertical gap equal to the card width minus the card height, in pixels.
		/// Example: a width of 1200 with margins of 20 and 20 and 4 columns gives a card width of
		/// 1160 / 4 = 290; with a card height of 250 the spacing is 40. The cast truncates the
		/// float result, and a card taller than its column width gives a negative value.
		/// </summary>
		private int GetVerticalSpacing()
		{
			var cardHeight = Resources.GetDimension(Resource.Dimension.category_workout_card_height_deviceculled);
			var numColumns = Resources.GetInteger(Resource.Integer.library_category_num_columns);
			var screenWidth = Resources.DisplayMetrics.WidthPixels;
			var leftMargin = Resources.GetDimension(Resource.Dimension.category_workout_card_spacing_left);
			var rightMargin = Resources.GetDimension(Resource.Dimension.category_workout_card_spacing_right);
			var cardWidth = (screenWidth - (leftMargin + rightMargin)) / numColumns;
			var verticalSpacing = (int)(cardWidth - cardHeight);
			return verticalSpacing;
		}

		/// <summary>
		/// Builds each grid cell as a CategoryWorkout with its model set as the data context; the
		/// base class receives category_workout as the template layout.
		/// </summary>
		private class CategoryAdapter : MvxListViewAdapter<CategoryWorkoutModel>
		{
			/// <summary>
			/// Used by the Xamarin runtime when it wraps an existing Java object.
			/// </summary>
			public CategoryAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
			{ }

			public CategoryAdapter(Context context, global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, Resource.Layout.category_workout)
			{ }

			protected override IMvxListItemView CreateViewBasedOnInfo(CategoryWorkoutModel dataContext, int templateId)
			{
				var view = new global::Wolf.Android.Controls.Library.CategoryWorkout(Context);
				view.DataContext = dataContext;
				return view;
			}
		}
	}
}
