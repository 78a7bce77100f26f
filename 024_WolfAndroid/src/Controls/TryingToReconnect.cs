/*
 * Shows the reconnecting message, a countdown until the workout ends and an end-workout button,
 * all inflated from a phone or tablet template. Init picks the template from the resolved device
 * information, looks up the text views by id and fills in their fixed strings. The properties then
 * change the connecting text, the timer text and the button's visibility.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// This view is used when the user has disconnected from a machine during a workout and is in the process of reconnecting
    /// </summary>
    public class TryingToReconnect : ConstraintLayout
    {
        private FenrevioTextView connectingText;
        private FenrevioTextView endWorkoutButton;
        private FenrevioTextView workoutEndsLabel;
        private FenrevioTextView workoutEndsTimer;
        private FenrevioTextView mainBleConnectingText;

        /// <summary>
        /// The getter tolerates a missing view but the setter does not, so only set this after Init
        /// has run.
        /// </summary>
        public string ConnectingText
        {
            get { return connectingText?.Text; }
            set { connectingText.Text = value; }
        }

        public bool ShowEndWorkoutButton
        {
            get { return endWorkoutButton.Visibility == ViewStates.Visible; }
            set
            {
                // Invisible keeps the button's space in the layout, and disabling it stops taps
                // while it is hidden.
                endWorkoutButton.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                endWorkoutButton.Enabled = value;
            }
        }

        public string WorkoutEndsTimer
        {
            get { return workoutEndsTimer?.Text; }
            set
            {
                // Setting the timer is ignored when the inflated template has no timer view.
                if (workoutEndsTimer != null)
                {
                    workoutEndsTimer.Text = value;
                }
            }
        }

        public FenrevioTextView EndWorkoutButton => endWorkoutButton;

        /// <summary>
        /// Java-side wrapping constructor: Init is not run on this path, so the child view fields
        /// stay null.
        /// </summary>
        public TryingToReconnect(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TryingToReconnect(Context context) : base(context)
        {
            Init(context);
        }

        public TryingToReconnect(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public TryingToReconnect(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            // If no IDeviceInformation is registered, deviceInfo stays null and the phone template
            // is used.
            Mvx.TryResolve<IDeviceInformation>(out var deviceInfo);
            var resourceId = deviceInfo != null && deviceInfo.IsTablet ? Resource.Layout.template_workout_reconnect_tablet : Resource.Layout.template_workout_reconnect;
            var view = LayoutInflater.From(context).Inflate(resourceId, this, true);
            this.connectingText = FindViewById<FenrevioTextView>(Resource.Id.connecting_text);
            endWorkoutButton = FindViewById<FenrevioTextView>(Resource.Id.end_workout);
            workoutEndsLabel = FindViewById<FenrevioTextView>(Resource.Id.workout_ends_label);
            workoutEndsTimer = FindViewById<FenrevioTextView>(Resource.Id.workout_ends_timer);
            mainBleConnectingText = FindViewById<FenrevioTextView>(Resource.Id.mainBleConnectingText);

            // These two views are filled only when the inflated template contains them.
            if (mainBleConnectingText != null)
            {
                mainBleConnectingText.Text = AppStrings.ble_reconnecting_bluetooth_disconnected;
            }

            if (workoutEndsLabel != null)
            {
                workoutEndsLabel.Text = AppStrings.ble_reconnecting_workout_ends_in;
            }

            endWorkoutButton.Text = AppStrings.in_workout_ble_end_workout;
        }
    }
}
