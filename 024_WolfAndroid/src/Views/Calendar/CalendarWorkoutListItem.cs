/*
 * A card that shows one calendar workout in an MvvmCross list. It inflates its layout and creates
 * an MvvmCross binding set that pushes the bound CalendarWorkoutModel into WorkoutModel and binds
 * the title, description, card alpha and icon state. Setting DataContext drives the whole flow:
 * the delayed bindings apply, the binding sets WorkoutModel, and that setter schedules
 * UpdateFromModel on the activity's UI thread to fill the four stat slots by hand. Strength
 * workouts show calories and time in the first two slots and hide the other two, while other
 * workouts show distance, calories, time and elevation. The two small converters at the end dim
 * past dates and turn event state into the icon's activated flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.ControlModels;
using Wolf.Core.Converters;
using Wolf.Core.DisplayModels;
using Wolf.Core.Models;

namespace Wolf.Android.Views.Calendar
{
    public class CalendarWorkoutListItem : CardView, Controls.MvxBindings.IMvxListItem
    {
        /// <summary>
        /// The model last pushed by the binding; null hides every stat slot.
        /// </summary>
        private CalendarWorkoutModel _workoutModel;
        private IMvxBindingContext _bindingContext;
        /// <summary>
        /// The stat converters are created once per item and reused on every refresh.
        /// </summary>
        private readonly CalendarWorkoutDistanceConverter calendarWorkoutDistanceConverter = new CalendarWorkoutDistanceConverter();
        private readonly CalendarWorkoutToEstimatedOrActualCaloriesStringValueConverter caloriesStringValueConverter = new CalendarWorkoutToEstimatedOrActualCaloriesStringValueConverter();
        /// <summary>
        /// Static, so one instance is shared by every list item.
        /// </summary>
        private static readonly DoubleToStringValueConverter ElevationCommaConverter = new DoubleToStringValueConverter(0, true, true);
        #region Controls

        private CheckableImageView icon;
        private FenrevioTextView workoutTitle;
        private FenrevioTextView workoutDescription;
        private CalendarStatView stat1;
        private CalendarStatView stat2;
        private CalendarStatView stat3;
        private CalendarStatView stat4;

        #endregion Controls

        /// <summary>
        /// This constructor is used when the runtime wraps an existing Java object. It does not run
        /// Init, so the controls and binding context are set up only through the Context
        /// constructor.
        /// </summary>
        public CalendarWorkoutListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CalendarWorkoutListItem(Context context) : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            // The layout is attached to this card as its root, which is why the FindViewById calls
            // below search this view.
            LayoutInflater.From(context).Inflate(Resource.Layout.calendar_workout_list_item, this, true);
            SetBackgroundColor(Color.Transparent);

            icon = FindViewById<CheckableImageView>(Resource.Id.icon);
            workoutTitle = FindViewById<FenrevioTextView>(Resource.Id.workout_title);
            // Keeps the title on one line regardless of its length.
            workoutTitle.SetSingleLine();
            workoutDescription = FindViewById<FenrevioTextView>(Resource.Id.workout_description);
            stat1 = FindViewById<CalendarStatView>(Resource.Id.stat1);
            stat2 = FindViewById<CalendarStatView>(Resource.Id.stat2);
            stat3 = FindViewById<CalendarStatView>(Resource.Id.stat3);
            stat4 = FindViewById<CalendarStatView>(Resource.Id.stat4);

            // The cast requires the Context to implement IMvxLayoutInflaterHolder; any other
            // Context throws InvalidCastException here.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);
            // DelayBind defers building the bindings until a DataContext is set on the binding
            // context.
            BindingContext.DelayBind(() =>
            {
                var bindings = this.CreateBindingSet<CalendarWorkoutListItem, CalendarWorkoutModel>();
                // Binds the whole model, not one property, to WorkoutModel; this is what triggers
                // UpdateFromModel whenever the item is rebound.
                bindings.Bind(this)
                        .For(x => x.WorkoutModel)
                        .To(model => model);
                bindings.Bind(workoutTitle)
                        .To(model => model.Model.Title)
                        .WithConversion(new CalendarWorkoutTitleValueConverter(), null);
                bindings.Bind(workoutDescription)
                        .To(model => model.Model.Description)
                        .WithConversion(new UpperCaseValueConverter(), null);
                // The card's opacity follows the workout date through DateToAlphaConverter.
                bindings.Bind(this)
                        .For(x => x.Alpha)
                        .To(model => model.Date)
                        .WithConversion(new DateToAlphaConverter(), null);
                // The icon's activated state follows the event state, so any state other than
                // Available activates it.
                bindings.Bind(icon)
                        .For(x => x.Activated)
                        .To(model => model.State)
                        .WithConversion(new EventStateToActivatedConverter(), null);

                bindings.Apply();
            });
        }

        /// <summary>
        /// First shows or hides all four slots by whether a model exists, then assigns each slot a
        /// metric. The strength branch hides slots 3 and 4 again.
        /// </summary>
        private void UpdateFromModel()
        {
            stat1.Visibility = _workoutModel == null ? ViewStates.Gone : ViewStates.Visible;
            stat2.Visibility = _workoutModel == null ? ViewStates.Gone : ViewStates.Visible;
            stat3.Visibility = _workoutModel == null ? ViewStates.Gone : ViewStates.Visible;
            stat4.Visibility = _workoutModel == null ? ViewStates.Gone : ViewStates.Visible;

            if (_workoutModel == null)
            {
                return;
            }

            // With the null-conditional chain and the comparison to true, a missing Model or
            // Workout is treated as a non-strength workout.
            var isStrength = _workoutModel?.Model?.Workout?.IsStrengthWorkout() == true;
            CalendarStatView distance = null, calories = null, time = null, elevation = null;
            if (isStrength)
            {
                calories = stat1;
                time = stat2;
                stat3.Visibility = ViewStates.Gone;
                stat4.Visibility = ViewStates.Gone;
            }
            else
            {
                distance = stat1;
                calories = stat2;
                time = stat3;
                elevation = stat4;
            }

            // The null checks are needed because the strength branch leaves distance and elevation
            // unassigned.
            if(distance != null)
            {
                distance.StatType = MetricType.Distance;
                // The converter receives the whole CalendarWorkoutModel and formats it with the
                // device's default locale converted to a CultureInfo.
                distance.Value = calendarWorkoutDistanceConverter.Convert(_workoutModel, typeof(string), null, Java.Util.Locale.Default.ToCultureInfo()).ToString();
                distance.Units = _workoutModel?.Model?.DistanceUnits.Value;
            }

            if(calories != null)
            {
                calories.StatType = MetricType.Calories;
                calories.Value = caloriesStringValueConverter.Convert(_workoutModel, typeof(string), null, Java.Util.Locale.Default.ToCultureInfo()).ToString(); ;
                calories.Units = _workoutModel?.Model?.CaloriesUnits.Value;
            }
            
            if(time != null)
            {
                time.StatType = MetricType.Time;
                // Duration is used as an already formatted string, so the time slot shows no
                // units.
                time.Value = _workoutModel?.Model?.Duration.Value;
                time.Units = string.Empty;
            }

            if(elevation != null)
            {
                elevation.StatType = MetricType.Elevation;
                // Elevation is formatted by the shared converter with 0 as the parameter and the
                // device locale.
                elevation.Value = ElevationCommaConverter.Convert(_workoutModel?.Model?.Elevation.Value, typeof(string), 0, Java.Util.Locale.Default.ToCultureInfo()).ToString();
                elevation.Units = _workoutModel?.Model?.ElevationUnits.Value;
            }
        }

        /// <summary>
        /// The null-conditional call matters because an item built through the JNI constructor has
        /// no binding context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _bindingContext?.ClearAllBindings();
        }

        #region IMvxListItem Implementation

        /// <summary>
        /// <see cref="IMvxListItem.WorkoutModel"/>
        /// </summary>
        public CalendarWorkoutModel WorkoutModel
        {
            get
            {
                return _workoutModel;
            }
            set
            {
                // Returns early only when the same non-null instance is assigned again. Assigning
                // null, even repeatedly, still schedules a refresh that hides all stats.
                if (_workoutModel != null && _workoutModel == value)
                {
                    return;
                }

                _workoutModel = value;

                (Context as Activity).RunOnUiThread(UpdateFromModel);
            }
        }

        /// <summary>
        /// <see cref="IMvxListItem.BindingContext"/>
        /// </summary>
        public IMvxBindingContext BindingContext
        {
            get
            {
                return _bindingContext;
            }
            set
            {
                // The binding context is fixed once Init creates it and cannot be replaced.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// <see cref="IMvxListItem.TemplateId"/>
        /// </summary>
        public int TemplateId
        {
            get
            {
                // The same layout resource that Init inflates.
                return Resource.Layout.calendar_workout_list_item;
            }
        }

        #endregion IMvxListItem Implementation

        #region IMvxDataConsumer Implementation

        /// <summary>
        /// <see cref="IMvxDataConsumer.DataContext"/>
        /// </summary>
        public object DataContext
        {
            get
            {
                return _bindingContext.DataContext;
            }
            set
            {
                // Reassigning the current object is skipped so the bindings are not re-evaluated.
                if (_bindingContext.DataContext == value)
                {
                    return;
                }

                _bindingContext.DataContext = value;
            }
        }

        #endregion IMvxDataConsumer Implementation
    }

    internal class DateToAlphaConverter : MvvmCross.Platform.Converters.MvxValueConverter<DateTime, float>
    {
        /// <summary>
        /// Any date before midnight today dims the card. A workout at 23:00 yesterday gives 0.7,
        /// while one at 08:00 today gives 1 because it is not earlier than today's midnight.
        /// </summary>
        protected override float Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            float alpha = 1f;
            if (DateTime.Today > value)
            {
                alpha = 0.7f;
            }
            return alpha;
        }
    }

    class EventStateToActivatedConverter : MvvmCross.Platform.Converters.MvxValueConverter<CalendarWorkoutModel.EventState, bool>
    {
        /// <summary>
        /// Only Available maps to false; every other state activates the icon.
        /// </summary>
        protected override bool Convert(CalendarWorkoutModel.EventState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = true;
            if (value == CalendarWorkoutModel.EventState.Available)
            {
                status = false;
            }
            return status;
        }
    }
}
