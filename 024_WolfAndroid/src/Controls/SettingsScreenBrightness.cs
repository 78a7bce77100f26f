/*
 * Hosts a screen-brightness setting made of a status text and a seek bar inflated from a layout.
 * Moving the bar by hand turns its position into a fraction from 0 to 1 and hands it to an
 * ISetScreenBrightness service taken from the MvvmCross container. A static semaphore shared by
 * every instance lets only one brightness request run at a time. Callers drive the control through
 * State, which switches the text and bar visibility, and InitialBrightnessPercentage, which moves
 * the bar without sending a request.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Wolf.Android.Ipc.Interfaces;
using Wolf.Core.Resources;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Wolf.Android.Controls
{
    public class SettingsScreenBrightness : LinearLayout
    {
        /// <summary>
        /// The bar runs from 0 to this level, so a percentage p maps to position p * 255.
        /// </summary>
        private const int ProgressBarMaxLevel = 255;
        /// <summary>
        /// Static, so it serialises brightness requests across every instance of this control, not
        /// just within one.
        /// </summary>
        private static SemaphoreSlim ss = new SemaphoreSlim(1, 1);
        private SeekBar screenBrightnessBar;
        private FenrevioTextView screenBrightnessText;
        private ISetScreenBrightness _setScreenBrightness;

        /// <summary>
        /// Indicate how the screen brightness is supported.
        /// </summary>
        public enum SupportState
        {
            /// <summary>
            /// Indicate the brightness is being checked.
            /// </summary>
            Checking,
            /// <summary>
            /// Indicate the screen brightness is supported.
            /// </summary>
            Supported,
            /// <summary>
            /// Indicate the screen brightness is not supported.
            /// </summary>
            NotSupported,
        }

        /// <summary>
        /// When changed, sets the percentage that will be used as the active level for this class.
        /// </summary>
        public float InitialBrightnessPercentage
        {
            // Example: 0.5 gives 127.5, which Math.Round turns into 128. The resulting
            // ProgressChanged event has FromUser false, so OnProgressChanged sends no brightness
            // request.
            set { screenBrightnessBar.Progress = (int) Math.Round(ProgressBarMaxLevel * value); }
        }

        /// <summary>
        /// Sets the support state when changed.
        /// </summary>
        public SupportState State
        {
            set { SetSupportState(value); }
        }

        /// <summary>
        /// Runs when the runtime rebuilds the wrapper from a Java handle; Init is not called here.
        /// </summary>
        public SettingsScreenBrightness(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsScreenBrightness(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(attrs);
        }

        public SettingsScreenBrightness(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(attrs);
        }

        void Init(IAttributeSet attrs)
        {
            // When the service is not registered, the field stays null.
            if (Mvx.TryResolve<ISetScreenBrightness>(out var set))
            {
                _setScreenBrightness = set;
            }

            LayoutInflater.From(Context)
                .Inflate(Resource.Layout.settings_screen_brightness, this, true);
            screenBrightnessText = FindViewById<FenrevioTextView>(Resource.Id.screen_brightness_text);

            screenBrightnessBar = FindViewById<SeekBar>(Resource.Id.screen_brightness_bar);
            // Sets Max before any progress is applied, so positions are measured on the 0 to 255
            // scale.
            screenBrightnessBar.Max = ProgressBarMaxLevel;
            screenBrightnessBar.ProgressChanged += OnProgressChanged;

            // The control starts in the Checking state, with the bar hidden until a caller sets
            // State.
            SetSupportState(SupportState.Checking);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only a managed dispose releases the child views and the service; a finalizer call
            // stops after the base dispose.
            if (!disposing)
            {
                return;
            }

            if (screenBrightnessBar != null)
            {
                // Unsubscribes before the bar is disposed and cleared, so the handler holds no
                // reference to a dead bar.
                screenBrightnessBar.ProgressChanged -= OnProgressChanged;
            }
            screenBrightnessBar?.Dispose();
            screenBrightnessBar = null;

            screenBrightnessText?.Dispose();
            screenBrightnessText = null;

            _setScreenBrightness?.DisposeIfDisposable();
            _setScreenBrightness = null;
        }

        private async void OnProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Waits for any earlier request from any instance, so requests reach the service one
            // at a time and in order.
            await ss.WaitAsync();
            try
            {
                // Changes made in code, such as InitialBrightnessPercentage, are ignored here.
                if (e.FromUser)
                {
                    // The float cast keeps the division from truncating. Example: position 128
                    // gives 128 / 255, about 0.502.
                    var percentage = (float)screenBrightnessBar.Progress / ProgressBarMaxLevel;
                    await _setScreenBrightness.SetScreenBrightnessAsync(percentage, true);
                }
            }
            finally
            {
                // Released in finally so a failing request does not block later ones.
                ss.Release();
            }
        }

        void SetSupportState(SupportState state)
        {
            // Any value outside the three named states leaves the text and the bar unchanged.
            switch (state)
            {
                case SupportState.Checking:
                    screenBrightnessText.Text = AppStrings.settings_check_brightness_support;
                    screenBrightnessBar.Visibility = ViewStates.Gone;
                    break;
                case SupportState.NotSupported:
                    screenBrightnessText.Text = AppStrings.settings_no_brightness_support;
                    screenBrightnessBar.Visibility = ViewStates.Gone;
                    break;
                case SupportState.Supported:
                    screenBrightnessText.Text = AppStrings.settings_screen_brightness;
                    screenBrightnessBar.Visibility = ViewStates.Visible;
                    break;
            }
        }
    }
}
