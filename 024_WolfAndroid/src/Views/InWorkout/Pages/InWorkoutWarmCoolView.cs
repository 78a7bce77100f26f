/*
 * Shows the warm-up or cool-down page of a workout: a header, the remaining time, a skip button,
 * video buffering and bad-connection notices, an add-weight button, a Bluetooth accessory button
 * and a modal container that lies outside this page's own view. OnViewCreated finds the views,
 * declares and applies the bindings to InWorkoutWarmCoolViewModel, and then raises the view
 * model's startup notification unless its binding token is already cancelled. IsWarmup and
 * IsBuffering are binding targets that share the skip button's text. ToggleFullscreenMode and
 * OnConfigurationChanged reshape the root ConstraintLayout, and CleanUp disposes the view wrappers
 * and hides the modal container.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Transitions;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Util;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Android.Controls;

namespace Wolf.Android.Views.InWorkout.Pages
{

    [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutWarmCoolViewModel))]
    public class InWorkoutWarmCoolView : BaseInWorkoutPageView<InWorkoutWarmCoolViewModel>
    {
        protected override int LayoutId => Resource.Layout.view_inworkout_warm_cool;

        ConstraintLayout _root;
        FenrevioTextView _headerLabel;
        FenrevioTextView _remainingTime;
        FenrevioTextView _skipButton;
        ImageView _skipArrow;
        ProgressBar _loadingVideoProgress;
        FenrevioTextView _badConnectionLabel;
        Button _addWeightButton;
        View _bluetoothButton;
        View _modalContainer;

		/// <summary>
		/// WE CONFUSED OURSELVES - THIS IS THE HEIGHT OF THE HEADER, -IE THE DISTANCE BETWEEN THE TOP OF THE 
		/// PANEL AND THE GUIDELINE POSITION DEFINING THE FULLSCREEN VALUE
		/// </summary>
		int _workoutHeaderHeightPixels;

		bool _isWarmup;

        /// <summary>
        /// Binding target for the view model's IsWarmup. It picks the skip button's label, so it
        /// can only be set after OnViewCreated has found the button.
        /// </summary>
        public bool IsWarmup
        {
            get => _isWarmup;
            set
            {
                _isWarmup = value;

                if (_isWarmup)
                {
                    _skipButton.Text = AppStrings.end_warm_up;
                }
                else
                {
                    _skipButton.Text = AppStrings.end_cool_down;
                }
            }
        }

        bool _isBuffering;
		/// <summary>
		/// Binding target for ShowBufferingText. A repeated value is ignored, and during cool-down
		/// nothing changes at all, not even the stored flag, so buffering text never replaces the
		/// cool-down label.
		/// </summary>
		public bool IsBuffering
		{
			get => _isBuffering;
			set
			{
                if(_isBuffering == value){
                    return;
                }

                if(!_isWarmup){
                    return;
                }

				_isBuffering = value;

				if (_isBuffering)
				{
					_skipButton.Text = ViewModel.BufferingText;
				}
				else
				{
					// When buffering ends, the button goes back to the warm-up label, since only
					// warm-up reaches this point.
					_skipButton.Text = AppStrings.end_warm_up;
				}
			}
		}

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

			// Read once here so that ToggleFullscreenMode can restore the header offset without
			// fetching the resource each time.
			_workoutHeaderHeightPixels = Resources.GetDimensionPixelSize(Resource.Dimension.warmup_header_height);

            _root = View.FindViewById<ConstraintLayout>(Resource.Id.layout_warmup);

            _headerLabel = View.FindViewById<FenrevioTextView>(Resource.Id.tv_warmup_header);

            _remainingTime = View.FindViewById<FenrevioTextView>(Resource.Id.tv_warmup_secondary);
            _remainingTime.Text = AppStrings.warm_up_time_remaining;

            _skipButton = View.FindViewById<FenrevioTextView>(Resource.Id.button_warmup_skip);

            _skipArrow = View.FindViewById<ImageView>(Resource.Id.ImageViewWarmupSkipArrow);

            _addWeightButton = View.FindViewById<Button>(Resource.Id.addWeightButton);

            _loadingVideoProgress = View.FindViewById<ProgressBar>(Resource.Id.loadingVideoProgress);

            _badConnectionLabel = View.FindViewById<FenrevioTextView>(Resource.Id.bad_connection_label);
			// The modal container is searched for from the view returned by
			// FindAbsoluteParentView, not from this page's own view.
			_modalContainer = View.FindAbsoluteParentView().FindViewById<FrameLayout>(Resource.Id.layout_modal_container);

            var bufferingLabel = View.FindViewById<FenrevioTextView>(Resource.Id.buffering_bad_connection_TV);
            bufferingLabel.Text = ViewModel.BufferingText;

            // Picks one of two bad-connection messages depending on whether the unit is built in.
            _badConnectionLabel.Text = ViewModel.IsBuiltIn.Value ? AppStrings.buffering_video_bad_connection_builtin : AppStrings.buffering_video_bad_connection;

            _addWeightButton.Text = ViewModel.AddWeightButtonText;

			var visibilityConverter = new VisibilityGoneValueConverter(false);

            var set = this.CreateBindingSet<InWorkoutWarmCoolView, InWorkoutWarmCoolViewModel>();
            set.Bind(this).For(v => v.IsWarmup).To(vm => vm.IsWarmup);
            set.Bind(_skipButton).For(MvxBindingHelpers.ClickEvent(_skipButton)).To(vm => vm.Skip);
            set.Bind(_skipButton).For(nameof(_skipButton.Enabled)).To(vm => vm.CanSkip);
            // CanSkip drives three things: the button's enabled state, its alpha through a 1/0.8
            // converter, and the arrow's visibility.
            set.Bind(_skipButton).For(v => v.Alpha).To(vm => vm.CanSkip).WithConversion(new BoolToFloatValueConverter(1, 0.8f));
            set.Bind(_skipArrow).For(v => v.Visibility).To(vm => vm.CanSkip).WithConversion(visibilityConverter);
            set.Bind(this).For(v => v.IsBuffering).To(vm => vm.ShowBufferingText);
			set.Bind(_loadingVideoProgress).For(v => v.Visibility).To(vm => vm.ShowBufferingText).WithConversion(visibilityConverter);
			set.Bind(_badConnectionLabel).For(v => v.Visibility).To(vm => vm.WasBadConnectionDetected).WithConversion(visibilityConverter);
            set.Bind(_remainingTime).For(v => v.Text).To(vm => vm.TimeRemainingToDisplay);
            set.Bind(_headerLabel).For(v => v.Text).To(vm => vm.HeaderText);
            set.Bind(_addWeightButton).For(v => v.Visibility).To(vm => vm.ShowWeightButton).WithConversion(visibilityConverter);
            set.Bind(_addWeightButton).For(MvxBindingHelpers.ClickEvent(_addWeightButton)).To(vm => vm.ShowWeightDialog);
			set.Bind(_modalContainer).For(v => v.Visibility).To(vm => vm.IsModalVisible).WithConversion(visibilityConverter);

            // Built-in club units show a text button bound to the Bluetooth view model's title,
            // and other units show an icon control given that view model as its data context.
            // Either one is stored in _bluetoothButton, so the three bindings below apply to
            // whichever was chosen.
            if(ViewModel.IsBuiltInClubUnit){
                var label = View.FindViewById<Button>(Resource.Id.btnBluetoothHeadphones);
                set.Bind(label).For(v => v.Text).To(vm => vm.BluetoothButtonViewModel.TitleText);
                _bluetoothButton = label;
            }else{
                var icon = View.FindViewById<BluetoothAccessoriesButton>(Resource.Id.btnBluetoothIcon);
                icon.DataContext = ViewModel.BluetoothButtonViewModel;
                _bluetoothButton = icon;
            }

            set.Bind(_bluetoothButton).For(MvxBindingHelpers.ClickEvent(_bluetoothButton)).To(vm => vm.ShowHeadphonePicker);
            set.Bind(_bluetoothButton).For(v => v.Activated).To(vm => vm.BluetoothButtonViewModel.IsBluetoothAccessoryConnected);
            set.Bind(_bluetoothButton).For(v => v.Visibility).To(vm => vm.ShowBluetoothAccessoryButton).WithConversion(visibilityConverter);

            // The bindings declared above take effect here, so the IsWarmup and IsBuffering
            // setters run no earlier than this point.
            set.Apply();

            try
            {
                // If the binding token is already cancelled, the exception skips
                // StartupNotification. The empty catch swallows it, along with any
                // OperationCanceledException that StartupNotification throws, so view creation
                // still completes.
                ViewModel.BindingCtsToken.ThrowIfCancellationRequested();
                ViewModel.StartupNotification();
            }
            catch (System.OperationCanceledException)
            {
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Mirrors the subscription in OnResume, so pause/resume cycles do not stack click
            // handlers.
            View.Click -= OnClick;
        }

        public override void OnResume()
        {
            base.OnResume();
            View.Click += OnClick;
        }

		public override Task ToggleFullscreenMode(bool goFullScreen)
		{
			// Returns a finished task, with no changes, when the root has not been found.
			if (_root is null)
			{
				return Task.FromResult(0);
			}

			// The using block disposes the ConstraintSet wrapper once its constraints have been
			// applied.
			using(var cs = new ConstraintSet())
			{
				cs.Clone(_root);
				// Fullscreen moves the guideline to the top edge at 0 pixels. Otherwise it goes
				// back to the stored header height; for example, a 120 px header puts it 120 px
				// from the top.
				if (goFullScreen)
				{
					cs.SetGuidelineBegin(Resource.Id.warmup_guideline_begin, 0);
				}
				else
				{
					cs.SetGuidelineBegin(Resource.Id.warmup_guideline_begin, _workoutHeaderHeightPixels);
				}

				var transition = new AutoTransition();
				transition.SetDuration(125);
				// The transition is begun before ApplyTo, so the guideline move is animated over
				// 125 ms.
				TransitionManager.BeginDelayedTransition(_root, transition);

				cs.ApplyTo(_root);

			}

			return Task.CompletedTask;
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
            // New guideline percents are applied only for strength-mirror units in portrait on
            // screens whose smallest width exceeds 800 dp. In any other case the layout is left as
            // it is.
            if(ViewModel.IsStrengthMirror && newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait && newConfig.SmallestScreenWidthDp > 800){
                var cs = new ConstraintSet();
                cs.Clone(_root);
                // Each percent is read as a float resource and set on one of five guidelines in a
                // set cloned from the root's current constraints.
                cs.SetGuidelinePercent(Resource.Id.vertical_line_00, Resources.GetFloat(Resource.Dimension.warmup_leaderboard_holder_percent));
                cs.SetGuidelinePercent(Resource.Id.horizontal_line_40, Resources.GetFloat(Resource.Dimension.warmup_hr_holder_percent));
                cs.SetGuidelinePercent(Resource.Id.vertical_line_01, Resources.GetFloat(Resource.Dimension.warmup_leaderboard_timemetrics_splitter_percent));

                cs.SetGuidelinePercent(Resource.Id.vertical_line_hr_label, Resources.GetFloat(Resource.Dimension.warmup_hr_label_percent));
                cs.SetGuidelinePercent(Resource.Id.vertical_line_hr_value, Resources.GetFloat(Resource.Dimension.warmup_hr_value_percent));

                cs.ApplyTo(_root);
            }
		}

        protected override void CleanUp()
        {
            // Each view wrapper is disposed and its field set to null. The null-conditional calls
            // let CleanUp run when a field was never set or CleanUp has already run.
            _headerLabel?.Dispose();
            _headerLabel = null;

            _remainingTime?.Dispose();
            _remainingTime = null;

            _skipButton?.Dispose();
            _skipButton = null;

            _loadingVideoProgress?.Dispose();
            _loadingVideoProgress = null;

            _badConnectionLabel?.Dispose();
            _badConnectionLabel = null;

            _addWeightButton?.Dispose();
            _addWeightButton = null;

            // Disposes whichever Bluetooth control OnViewCreated chose.
            _bluetoothButton?.Dispose();
            _bluetoothButton = null;

			if (_modalContainer != null)
			{
                // If the container is nulled while visible, spots hang around forever obscuring the background image.
                _modalContainer.Visibility = ViewStates.Gone;
				_modalContainer.Dispose();
				_modalContainer = null;
			}
        }
    }
}
