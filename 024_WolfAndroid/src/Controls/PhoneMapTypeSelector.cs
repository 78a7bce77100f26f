/*
 * Builds a horizontal strip with one button per map option and keeps the chosen button marked as
 * selected. A click marks its option through SetMapMode and then pushes it to WhenMapModeChanged.
 * Calling SetMapMode alone marks the option without pushing it, so restoring a saved choice does
 * not echo back as a user change. CleanUp completes the stream.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The phone's map type choice in the in-workout drawer (street view, map, satellite): the chosen option is shown
    /// selected and reported, the saved one is set at the start.
    /// </summary>
    [Register("wolf.android.controls.PhoneMapTypeSelector")]
    public class PhoneMapTypeSelector : LinearLayout
    {
        /// <summary>
        /// The order must match the labels array in Initialize, because index i pairs an option
        /// with its label and its button.
        /// </summary>
        private static readonly MapViewOption[] Options = { MapViewOption.StreetView, MapViewOption.Map, MapViewOption.Satellite };

        private readonly Subject<MapViewOption> mapModeChanged = new Subject<MapViewOption>();
        private Button[] buttons;

        public PhoneMapTypeSelector(Context context) : base(context)
        {
            Initialize(context);
        }

        public PhoneMapTypeSelector(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected PhoneMapTypeSelector(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IObservable<MapViewOption> WhenMapModeChanged => mapModeChanged.AsObservable();

        public MapViewOption MapMode { get; private set; }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Horizontal;
            string[] labels = { AppStrings.street_view, AppStrings.map, AppStrings.satellite };
            buttons = new Button[Options.Length];
            for (var i = 0; i < Options.Length; i++)
            {
                // The option is copied on each iteration so that every click handler keeps its own
                // option instead of the shared loop counter.
                var option = Options[i];
                buttons[i] = new Button(context) { Text = labels[i] };
                buttons[i].Click += (sender, e) =>
                {
                    // Marking the option first means subscribers that read MapMode during OnNext
                    // already see the new option.
                    SetMapMode(option);
                    mapModeChanged.OnNext(option);
                };
                AddView(buttons[i]);
            }
        }

        /// <summary>Shows the option selected, without reporting it.</summary>
        public void SetMapMode(MapViewOption option)
        {
            MapMode = option;
            if (buttons == null)
                return;
            for (var i = 0; i < Options.Length; i++)
                buttons[i].Selected = Options[i] == option;
        }

        public void CleanUp()
        {
            mapModeChanged.OnCompleted();
        }
    }
}
