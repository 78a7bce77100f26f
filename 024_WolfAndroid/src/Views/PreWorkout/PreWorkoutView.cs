/*
 * Shows a workout's details before it starts and binds the screen to a PreWorkoutViewModel: banner
 * image, summary tiles, rating stars, favorite toggle and start controls. SetupView finds the
 * views and builds one binding set, which it applies at the end. The binding feeds PagerTypes,
 * NextImageBytes and the two rating properties back into this class. Setting PagerTypes rebuilds a
 * ViewPager of fragments. Each fragment's view type is derived from its model type's name, and its
 * init callback comes from PagerInitMap. As the app bar collapses, the screen switches between an
 * inline start control and a floating start button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MvvmCross.Binding.BindingContext;
using AndroidX.AppCompat.Widget;
using global::Android.Views.Animations;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Android.Adapters;
using Java.Lang;
using MvvmCross.Binding.Droid.Views;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Google.Android.Material.AppBar;
using Wolf.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Converters;
using Wolf.Android.Util;
using Shire.Android.Controls;
using Shire.Android.Util;
using Android.Webkit;
using System;
using Shire.Core.ShireMvx;
using MvvmCross.Binding;
using static Wolf.Android.Adapters.MvxViewPagerFragmentAdapter;
using Wolf.Android.Views;
using Shire.Core.Converters;
using Wolf.Core.Converters.PreWorkout;
using UnitConversion;
using Wolf.Core.ViewModels.Favorites;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using static Shire.Core.ShireMvx.PlatformAttribute;
using Wolf.Core.Utils;
using Android.Util;
using Splat;
using fenreVio.Extensions.Android;
using Shire.Core.Util.Units;

namespace Wolf.Android.Views.PreWorkout
{
	/// <summary>
	/// NoHistory keeps this activity off the back stack once the user leaves it. The listed
	/// configuration changes are handled by the running activity instead of recreating it.
	/// </summary>
	[Activity(Theme = "@style/LightNoActionBarTheme", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, NoHistory = true)]
	[Platform(FormFactorType.All, typeof(PreWorkoutViewModel))]
	public class PreWorkoutView : BaseActivity<PreWorkoutViewModel>, AppBarLayout.IOnOffsetChangedListener, View.IOnLayoutChangeListener
	{
		protected override int LayoutResId => Resource.Layout.PreWorkout_Portrait;
		protected override int? MainLayoutId => Resource.Id.MainLayout;
		protected override int? ShowAnimationId => Resource.Animation.FadeIn;
		protected override int? HideAnimationId => Resource.Animation.FadeOut;
		/// <summary>
		/// Tablets get grey status bar text; other devices get white.
		/// </summary>
		protected override StatusTextColorOptions StatusTextColor => IsTablet ? StatusTextColorOptions.Grey : StatusTextColorOptions.White;

		protected Color emptyStarColor;
		protected Color blueStarColor;
		protected Color goldStarColor;

		AppBarLayout appBar;

		ViewPager pager;
		RelativeLayout pagerContainer;
		FlipperIndicator flipper;
		FenrevioTextView startText;
		ImageButton startButton;
		Button floatingButton;
		RatingControl ratingControl;
		SwappingImageView bannerImage;

		/// <summary>
		/// Keyed by the full name of a page view model type. RecreatePages indexes it directly, so
		/// a page type with no entry here throws KeyNotFoundException.
		/// </summary>
		readonly Dictionary<string, Func<BaseViewModel, Task>> PagerInitMap;

		public PreWorkoutView()
		{
			// The speed, incline and resistance pages share InitChart, which treats each of them
			// as a PreWorkoutGraphPageViewModel.
			PagerInitMap = new Dictionary<string, Func<BaseViewModel, Task>> {
				{typeof(PreWorkoutMapPageViewModel).FullName, InitMap },
				{typeof(PreWorkoutSpeedPageViewModel).FullName, InitChart },
				{typeof(PreWorkoutInclinePageViewModel).FullName, InitChart},
				{typeof(PreWorkoutResistancePageViewModel).FullName, InitChart}
			};
		}

		/// <summary>
		/// Runs whenever PagerTypes is set. Null means no value has arrived yet and nothing is
		/// touched. An empty array hides the whole pager area.
		/// </summary>
		void RecreatePages()
		{
			if (_pagerTypes is null)
				return;

			if (_pagerTypes.Length == 0)
			{
				pagerContainer.Visibility = ViewStates.Gone;
				return;
			}

			pagerContainer.Visibility = ViewStates.Visible;

			// Resets the page indicator to one dot per page, with the first dot selected to match
			// pager.CurrentItem below.
			flipper.ItemCount = _pagerTypes.Length;
			flipper.SelectedItem = 0;

			var frags = _pagerTypes.Select(modelType =>
			{
				// Drops the last five characters to turn a model type name into its view name. For
				// example, PreWorkoutMapPageViewModel becomes PreWorkoutMapPageView, which is then
				// looked up in this namespace.
				var typeName = modelType.Name.Substring(0, modelType.Name.Length - 5);
				var viewTypeName = "Wolf.Android.Views.PreWorkout." + typeName;
				// Type.GetType with a bare namespace-qualified name only searches the calling
				// assembly and the core library, and returns null if nothing matches.
				var viewType = System.Type.GetType(viewTypeName);
				// Each fragment carries its view type, its model type and the callback that fills
				// the model from this screen's view model.
				return new FragmentInfo(viewType, modelType, PagerInitMap[modelType.FullName]);
			}).ToArray();

			var adapter = new MvxViewPagerFragmentAdapter(this, frags, SupportFragmentManager);
			// Keeps up to three pages on each side of the current one alive, so swiping between
			// them does not rebuild the fragments.
			pager.OffscreenPageLimit = 3;
			pager.Adapter = adapter;
			pager.CurrentItem = 0;
		}

		/// <summary>
		/// Detaches this activity from the app bar and banner listeners after base cleanup. The
		/// banner field is then replaced with whatever DisposeSafe returns.
		/// </summary>
		protected override void CleanUp()
		{
			base.CleanUp();

			appBar?.RemoveOnOffsetChangedListener(this);
			if (bannerImage != null)
			{
				bannerImage.RemoveOnLayoutChangeListener(this);
				bannerImage = bannerImage.DisposeSafe();
			}
		}

		/// <summary>
		/// Several view ids are checked for null because a layout may not contain them. The rest
		/// are used unchecked and must exist in the layout.
		/// </summary>
		protected override void SetupView()
		{
			base.SetupView();

			emptyStarColor = Wolf.Core.Controls.Colors.Named00000099.ToNative();
			blueStarColor = Wolf.Core.Controls.Colors.Named0069D2.ToNative();
			goldStarColor = Wolf.Core.Controls.Colors.Named28E1A5.ToNative();

			var visibilityConverter = new VisibilityGoneValueConverter(false);
			var invisibleConverter = new VisibilityInvisibleValueConverter(false);
			var toStringConverter = new IntToDisplayStringConverter();

			bannerImage = FindViewById<SwappingImageView>(Resource.Id.bannerImage);
			bannerImage.SwappingImageScaleType = ImageView.ScaleType.CenterCrop;
			bannerImage.AnimationEffects = SwapImageEffects.Fade | SwapImageEffects.Translate;
			// Removed again in OnLayoutChange, so the banner size is reported only from its first
			// layout pass.
			bannerImage.AddOnLayoutChangeListener(this);

			var waypointsHeader = FindViewById<FenrevioTextView>(Resource.Id.waypointsHeader);
			startText = FindViewById<FenrevioTextView>(Resource.Id.startTextView);
			if (startText != null)
				startText.Text = AppStrings.start;
			floatingButton = FindViewById<Button>(Resource.Id.floatingActionButton);
			floatingButton.Text = AppStrings.start;
			startButton = FindViewById<ImageButton>(Resource.Id.btnStart);

			appBar = FindViewById<AppBarLayout>(Resource.Id.app_bar_layout);
			appBar.AddOnOffsetChangedListener(this);

			var bindingSet = this.CreateBindingSet<PreWorkoutView, PreWorkoutViewModel>();

			if(waypointsHeader != null)
				bindingSet.Bind(waypointsHeader).For(x => x.Text).To(vm => vm.HeaderLabel);

			// The inline start control is either startText or startButton, never both.
			// OnOffsetChanged picks between them in the same order.
			if (startText != null)
			{
				bindingSet.Bind(startText).For(MvxBindingHelpers.ClickEvent(startText)).To(vm => vm.StartWorkout);
				bindingSet.Bind(startText).For(x => x.Enabled).To(vm => vm.StartWorkoutEnabled);
			}
			else if (startButton != null)
				bindingSet.Bind(startButton).For(MvxBindingHelpers.ClickEvent(startButton)).To(vm => vm.StartWorkout);

			bindingSet.Bind(floatingButton).For(MvxBindingHelpers.ClickEvent(floatingButton)).To(vm => vm.StartWorkout);
			// Clickable rather than Enabled, so the floating button keeps its enabled look while
			// StartWorkoutEnabled is false.
			bindingSet.Bind(floatingButton).For(x => x.Clickable).To(vm => vm.StartWorkoutEnabled);

			var bindingHeaderLabel = FindViewById<FenrevioTextView>(Resource.Id.headerLabel);
			if (bindingHeaderLabel != null)
			{
				bindingSet.Bind(bindingHeaderLabel).For(x => x.Text).To(vm => vm.HeaderLabel);
				bindingSet.Bind(bindingHeaderLabel).For(x => x.Visibility).To(vm => vm.HasHeaderLabel).WithConversion(invisibleConverter, null);
			}

			var numPersonsTapped = FindViewById<FenrevioTextView>(Resource.Id.numPersonsTapped);
			if (numPersonsTapped != null)
				bindingSet.Bind(numPersonsTapped).For(x => x.Text).To(vm => vm.NumRatings).WithConversion(toStringConverter, null);

			var close = FindViewById<ImageButton>(Resource.Id.btnClose);
			bindingSet.Bind(close).For(MvxBindingHelpers.ClickEvent(close)).To(vm => vm.CloseButtonTapped);

			// Binds to this activity's own property. Its setter animates the banner to each new
			// non-null image.
			bindingSet.Bind(this).For(x => x.NextImageBytes).To(vm => vm.BannerImage);

			var titleText = FindViewById<FenrevioTextView>(Resource.Id.txtviewtitle);
			bindingSet.Bind(titleText).For(x => x.Text).To(vm => vm.Title);

			var descriptionText = FindViewById<FenrevioTextView>(Resource.Id.descriptionView);
			bindingSet.Bind(descriptionText).For(x => x.Text).To(vm => vm.Description);

			var averageCalorieBurn = FindViewById<PreWorkoutSummary>(Resource.Id.calorieBurnSummary);
			averageCalorieBurn.IconResource = Resource.Drawable.Icn_burned_calories_flame;
			averageCalorieBurn.Title = AppStrings.calorie_burn;
			averageCalorieBurn.Unit = AppStrings.queue_item_calories;

			bindingSet.Bind(averageCalorieBurn).For(x => x.Value).To(vm => vm.Calories).WithConversion(
				new DoubleToStringValueConverter(0, true, true, "~"));

			var averagePace = FindViewById<PreWorkoutSummary>(Resource.Id.paceSummary);
			averagePace.IconResource = Resource.Drawable.FenrevioStopwatch_White;

			bindingSet.Bind(averagePace).For(x => x.Title).To(vm => vm.IsTimeWorkout).WithConversion (
				new TimeWorkoutSummaryTextConverter());

			bindingSet.Bind(averagePace).For(x => x.Value).To(vm => vm.Duration);

			var distance = FindViewById<PreWorkoutSummary>(Resource.Id.distanceSummary);
			distance.IconResource = Resource.Drawable.FenrevioDistance_White;
			distance.Title = AppStrings.route_distance;
			bindingSet.Bind(distance).For(x => x.Value).To(vm => vm.Distance).WithConversion(new DoubleToStringValueConverter(2, true, true));
			bindingSet.Bind(distance).For(x => x.Unit).To(vm => vm.DistanceUnits);
			bindingSet.Bind(distance).For(x => x.Visibility).To(vm => vm.ShouldHideDistance).WithConversion(
				new BoolToIntConverter((int)ViewStates.Gone, (int)ViewStates.Visible));
			
			// box4 follows the same hide rule as the distance tile.
			var box4 = FindViewById<Space>(Resource.Id.bb4h);
			if (box4 != null)
			{
				bindingSet.Bind(box4).For(x => x.Visibility).To(vm => vm.ShouldHideDistance).WithConversion(new BoolToIntConverter((int)ViewStates.Gone, (int)ViewStates.Visible));
			}

			var elevationSummary = FindViewById<PreWorkoutSummary>(Resource.Id.elevationSummary);
			elevationSummary.IconResource = Resource.Drawable.FenrevioElevation_White;
			elevationSummary.Title = AppStrings.elevation_gain;
			
			var estimatedTimeText = FindViewById<FenrevioTextView>(Resource.Id.txtViewEstimatedTime);
			if (estimatedTimeText != null)
			{
				bindingSet.Bind(estimatedTimeText).For(x => x.Text).To(vm => vm.EstimatedTime);
				bindingSet.Bind(estimatedTimeText).For(x => x.Visibility).To(vm => vm.WorkoutSpeedByUser).WithConversion(visibilityConverter);
			}

			bindingSet.Bind(elevationSummary).For(x => x.Value).To(vm => vm.ElevationGain).WithConversion(
				new MetersToSmallDistanceConverter(), ViewModel.IsMetric);

			bindingSet.Bind(elevationSummary).For(x => x.Unit).To(vm => vm.IsMetric).WithConversion(
				new SmallDistanceLabelConverter(false));

			// Uses Invisible rather than Gone, so the elevation tile keeps its space when hidden.
			bindingSet.Bind(elevationSummary).For(x => x.Visibility).To(vm => vm.ShouldHideElevationGain).WithConversion(
				new BoolToIntConverter((int)ViewStates.Invisible, (int)ViewStates.Visible));

			var box6 = FindViewById<Space>(Resource.Id.bb6h);
			if (box6 != null)
			{
				// Uses the reversed Visible/Gone pair, so box6 is always in the opposite state to
				// the distance tile and box4.
				bindingSet.Bind(box6).For(x => x.Visibility).To(vm => vm.ShouldHideDistance).WithConversion(new BoolToIntConverter((int)ViewStates.Visible, (int)ViewStates.Gone));
			}

			var levelLabel = FindViewById<FenrevioTextView>(Resource.Id.txtviewdifficultylabel);
			if (levelLabel != null)
			{
				levelLabel.Text = AppStrings.difficulty;
				var levelValue = FindViewById<FenrevioTextView>(Resource.Id.txtviewdifficultyvalue);
				bindingSet.Bind(levelValue).For(x => x.Text).To(vm => vm.Level).WithConversion(new LevelFormatValueConverter());
			}

			var completeLabel = FindViewById<FenrevioTextView>(Resource.Id.txtviewCompletedLabel);
			if (completeLabel != null)
			{
				completeLabel.Text = AppStrings.completed;
				var completedValue = FindViewById<FenrevioTextView>(Resource.Id.txtviewCompletedValue);
				bindingSet.Bind(completedValue).For(x => x.Text).To(vm => vm.CompletedCount).WithConversion(new LongToStringValueConverter(true, true));
			}


			ratingControl = FindViewById<RatingControl>(Resource.Id.ratingBar);

			// pagerContainer and pager are only looked up here, and PagerTypes is only bound here.
			// RecreatePages therefore never runs on a layout without a flipper.
			flipper = FindViewById<FlipperIndicator>(Resource.Id.flipperIndicator);
			if (flipper != null)
			{
				flipper.InactiveColor = Resources.GetColor(Resource.Color.white30);
				pagerContainer = FindViewById<RelativeLayout>(Resource.Id.pager_container);
				pager = FindViewById<ViewPager>(Resource.Id.pager);
				pager.PageSelected += Pager_PageSelected;
				bindingSet.Bind(this).For(x => x.PagerTypes).To(vm => vm.PagerTypes);
			}

			//favorite
			var favorite = FindViewById<FavoriteWidget>(Resource.Id.favoriteWidget);
			bindingSet.Bind(favorite).For(x => x.Selected).To(vm => vm.IsFavorite);

			bindingSet.Bind(favorite).For(MvxBindingHelpers.ClickEvent(favorite)).To(vm => vm.FavoriteButtonTap);
			bindingSet.Bind(favorite).For(x => x.IsUpdating).To(vm => vm.IsFavoriteUpdating);

			bindingSet.Bind(favorite).For(x => x.Visibility).To(vm => vm.ShowFavoriteBtn).WithConversion(visibilityConverter);

			var mapDim = FindViewById<View>(Resource.Id.mapDim);
			bindingSet.Bind(mapDim).For("Visibility").To(vm => vm.IsDownloadingBannerImage).WithConversion(visibilityConverter);

			var loader = FindViewById<BlockedLoadingView>(Resource.Id.loadingView);
			bindingSet.Bind(loader).For("Visibility").To(vm => vm.IsLoading).WithConversion(visibilityConverter);

			// One-way bindings: rating changes flow from the view model into the view, not back.
			bindingSet.Bind(this).For(v => v.AvgWorkoutRating).To(x => x.RateWorkoutModel.AvgWorkoutRating).OneWay ();
			bindingSet.Bind(this).For(v => v.UserWorkoutRating).To(x => x.RateWorkoutModel.UserWorkoutRating).OneWay();

			bindingSet.Apply();

			// Set after the bindings are applied.
			ViewModel.RateWorkoutModel.AllowRating = false;
		}

		/// <summary>
		/// Detaches itself first, so this runs only once. The bottom and right edges are passed on
		/// as height and width. For example, a banner laid out from 0,0 to 1080,600 reports width
		/// 1080 and height 600.
		/// </summary>
		public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
		{
			bannerImage.RemoveOnLayoutChangeListener(this);

			ViewModel.StreetViewImageHeight.Value = bottom;
			ViewModel.StreetViewImageWidth.Value = right;
		}

		/// <summary>
		/// Either rating arriving through the binding redraws the stars, because both setters call
		/// UpdateStars.
		/// </summary>
		double _avgWorkoutRating;
		public double AvgWorkoutRating
		{
			get { return _avgWorkoutRating; }
			set
			{
				_avgWorkoutRating = value;
				UpdateStars();
			}
		}

		Type[] _pagerTypes;
		public Type[] PagerTypes
		{
			get { return _pagerTypes; }
			set
			{
				_pagerTypes = value;
				RecreatePages();
			}
		}

		double _userWorkoutRating;
		public double UserWorkoutRating
		{
			get { return _userWorkoutRating; }
			set
			{
				_userWorkoutRating = value;
				UpdateStars();
			}
		}

		/// <summary>
		/// A null value is ignored, so the banner keeps showing the last image it received.
		/// </summary>
		byte[] _nextImageBytes;
		public byte[] NextImageBytes
		{
			get { return _nextImageBytes; }
			set
			{
				if (value == null)
					return;

				_nextImageBytes = value;
				bannerImage.FadeToNewImage(_nextImageBytes);
			}
		}

		/// <summary>
		/// A user rating of at least 1 takes priority and is drawn in gold. Otherwise the average
		/// is drawn in blue. For example, user 0 and average 3.6 gives 3.6 blue stars, while user 4
		/// gives 4 gold stars.
		/// </summary>
		void UpdateStars()
		{
			// ratingControl is assigned in SetupView before the bindings are applied. This check
			// covers layouts with no rating bar.
			if (ratingControl == null)
				return;

			var isUserRating = _userWorkoutRating >= 1;
			ratingControl.RatingBar.SetRatingBarColors(isUserRating ? goldStarColor : blueStarColor, emptyStarColor);
			ratingControl.RatingBar.Rating = (float)(isUserRating ? _userWorkoutRating : _avgWorkoutRating);

		}
		/// <summary>
		/// Contains no await, so it finishes synchronously. It copies the route into the map page's
		/// model.
		/// </summary>
		async Task InitMap(BaseViewModel model)
		{
			var child = model as PreWorkoutMapPageViewModel;
			child.Route = ViewModel.Route;
		}

		/// <summary>
		/// Awaits chart setup from the workout this screen was opened with.
		/// </summary>
		async Task InitChart(BaseViewModel model)
		{
			var child = model as PreWorkoutGraphPageViewModel;
			await child.InitializeChart(ViewModel.RequestedWorkout);
		}

		#region IOnOffsetChangedListener

		/// <summary>
		/// Forwards to the same start control SetupView bound: startText if present, otherwise
		/// startButton.
		/// </summary>
		public void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset)
		{
			if (startText != null)
				AdjustStartButton(startText, appBarLayout, verticalOffset);
			else if (startButton != null)
				AdjustStartButton(startButton, appBarLayout, verticalOffset);
		}

		#endregion IOnOffsetChangedLister

		/// <summary>
		/// verticalOffset is 0 when the app bar is fully expanded and grows more negative as it
		/// collapses. The height is read from the appBar field, not the layout argument. With an
		/// app bar 800 high and a button 100 high, the threshold is -700. An offset of -300 hides
		/// the floating button and shows the inline one; an offset of -750 does the reverse.
		/// </summary>
		public void AdjustStartButton(View button, AppBarLayout layout, int verticalOffset)
		{
			var appBarHeight = appBar.MeasuredHeight;

			var buttonHidden = verticalOffset > -appBarHeight + button.Height;
			var visiblility = buttonHidden ? ViewStates.Gone : ViewStates.Visible;
			floatingButton.Visibility = visiblility;
			// Keeps exactly one of the two start controls visible at a time.
			if (visiblility == ViewStates.Visible)
			{
				button.Visibility = ViewStates.Gone;
				return;
			}
			button.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Keeps the dot indicator in step with swipes.
		/// </summary>
		void Pager_PageSelected(object s, ViewPager.PageSelectedEventArgs e)
		{
			flipper.SelectedItem = e.Position;
		}
	}
}
