/*
 * Shows one workout metric with step buttons and routes user steps and model updates through
 * CurrentValue. A user step changes CurrentValue through the model's ClampAndRound. Model updates
 * arrive from WhenMetricValueChanged, are posted to the UI thread, and are dropped while the model
 * reports a user-initiated change pending. Assigning SliderModel replaces the previous model's
 * subscription, and Dispose ends it and completes the touch stream.
 */
using System;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Wolf.Core.Services.WorkoutContainer.Pages.Sliders;

namespace Wolf.Android.Views.InWorkout
{
    /// <summary>
    /// An in-workout slider (speed, incline, resistance, gear) over its workout slider model: the step-up and
    /// step-down buttons move CurrentValue by the model's step, clamped to its range, and raise CurrentValueChanged
    /// (the screen then asks the model for the change); the model's metric value is shown while no change is pending.
    /// Every touch raises SliderActivity (the screen fades the sliders back in) and WhenSliderTouched.
    /// </summary>
    [Register("wolf.android.views.inworkout.WorkoutSliderView")]
    public class WorkoutSliderView : LinearLayout
    {
        /// <summary>
        /// Callers only get it through AsObservable in WhenSliderTouched, so they can't push into
        /// it; Dispose completes it.
        /// </summary>
        private readonly Subject<Unit> sliderTouched = new Subject<Unit>();
        private Button stepUpButton;
        private Button stepDownButton;
        private TextView valueLabel;
        private TextView metricLabel;
        private IWorkoutSlider sliderModel;
        /// <summary>
        /// Tied to the current SliderModel; disposed on each reassignment so a previous model can
        /// no longer update this view.
        /// </summary>
        private IDisposable metricValueSubscription;

        public WorkoutSliderView(Context context) : base(context)
        {
            Initialize(context);
        }

        public WorkoutSliderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Used when the runtime rebuilds the wrapper; Initialize is skipped, so the child views
        /// stay null on this path, which is why ShowText checks valueLabel.
        /// </summary>
        protected WorkoutSliderView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler SliderActivity;

        public event EventHandler CurrentValueChanged;

        public IObservable<Unit> WhenSliderTouched => sliderTouched.AsObservable();

        public double CurrentValue { get; private set; }

        public IWorkoutSlider SliderModel
        {
            get => sliderModel;
            set
            {
                metricValueSubscription?.Dispose();
                sliderModel = value;
                // Setting null leaves the labels and CurrentValue as they were.
                if (value == null)
                    return;
                if (metricLabel != null)
                    metricLabel.Text = value.MetricLabel;
                // the step buttons name their metric, so the two sliders' buttons can be told apart
                stepUpButton.Text = "+ " + value.MetricLabel;
                stepDownButton.Text = "- " + value.MetricLabel;
                ShowValue(value.MetricValue);
                // Post queues the update onto the view's UI thread, whatever thread the model
                // emits on.
                metricValueSubscription = value.WhenMetricValueChanged.Subscribe(metricValue => Post(() => ShowValue(metricValue)));
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            stepUpButton = new Button(context) { Text = "+", Id = Resource.Id.workoutSliderStepUp };
            valueLabel = new TextView(context) { Id = Resource.Id.workoutSliderValue };
            metricLabel = new TextView(context) { Id = Resource.Id.workoutSliderLabel };
            stepDownButton = new Button(context) { Text = "-", Id = Resource.Id.workoutSliderStepDown };
            // The order of AddView sets the vertical order: step-up on top, then value, label, and
            // step-down at the bottom.
            AddView(stepUpButton);
            AddView(valueLabel);
            AddView(metricLabel);
            AddView(stepDownButton);
            stepUpButton.Click += (sender, e) => Step(+1);
            stepDownButton.Click += (sender, e) => Step(-1);
        }

        private void Step(int direction)
        {
            // Raised before the guard, so taps on a disabled slider or one without a model still
            // count as activity.
            OnTouched();
            if (sliderModel == null || !Enabled)
                return;
            // With CurrentValue 3.0 and a step of 0.5, a step up hands 3.5 to ClampAndRound, which
            // gives the stored value.
            CurrentValue = sliderModel.ClampAndRound(CurrentValue + direction * sliderModel.MetricStepInterval);
            // ShowText rather than ShowValue, so the pending-change check can't hide the user's
            // own step.
            ShowText(CurrentValue);
            CurrentValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnTouched()
        {
            sliderTouched.OnNext(Unit.Default);
            SliderActivity?.Invoke(this, EventArgs.Empty);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Only Down is handled, so each gesture counts once here. A tap on a button raises
            // activity here and again from its Click. Returning the base result lets the buttons
            // still get the touch.
            if (ev.Action == MotionEventActions.Down)
                OnTouched();
            return base.OnInterceptTouchEvent(ev);
        }

        private void ShowValue(double value)
        {
            // Keeps a stepped value on screen until the model finishes applying it, instead of
            // reverting to the old metric.
            if (sliderModel != null && sliderModel.UserInitiatedChangePending)
                return;
            CurrentValue = value;
            ShowText(value);
        }

        private void ShowText(double value)
        {
            if (valueLabel != null)
                valueLabel.Text = value.ToString(sliderModel?.DisplayPrecision ?? "0.0", CultureInfo.CurrentCulture);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                metricValueSubscription?.Dispose();
                metricValueSubscription = null;
                sliderTouched.OnCompleted();
            }
            base.Dispose(disposing);
        }
    }
}
