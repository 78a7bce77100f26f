/*
 * Provides extension methods on IWolfAnalytics that report handled errors as analytics events.
 * Each method builds a property dictionary, usually the exception's type name and message plus
 * details from the specific exception or arguments. It posts that dictionary under an event name
 * starting with the shared prefix and returns the PostEvent task. A null exception makes GetType
 * throw before anything is posted, except in FailedToStartWorkout, where the exception is
 * optional.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using Plugin.InAppBilling;
using Shire.Core.Source.ErrorHandling;
using Wolf.Core.Services;
using Wolf.Core.Services.InAppPurchase;
using Shire.Core.Analytics;

namespace Wolf.Core.Analytics
{
    public static class WolfErrorAnalytics
    {
        /// <summary>
        /// Every event name below starts with this prefix.
        /// </summary>
        private const string Prefix = "Handled Error: ";
        private const string InAppBillingPurchaseFailure = Prefix + "InAppBillingPurchaseException";
        private const string InAppPurchaseFailure = Prefix + "InAppPurchaseException";
        private const string ViewPagerBug = Prefix + "Android ViewPager.OnTouchEvent Bug";
        private const string NetworkDiagnosticsError = Prefix + "Network Diagnostics Error";
        private const string SetUpOrientationError = Prefix + "Set Up Orientation Error";
        private const string UnobservedIoException = Prefix + "Unobserved IOException";
        private const string WifiTimeoutError = Prefix + "Wifi Timeout Error";
        private const string EventWorkoutFailureFenrevioVideoException = Prefix + "FenrevioVideoException";
        private const string EventWorkoutFailure = Prefix + "Failed To Start Workout";
        private const string InvalidBufferSize = Prefix + "Invalid Buffer Size";
        private const string ConnectToHeadphoneError = Prefix + "Connect To Headphone Error";

        /// <summary>
        /// Property keys shared by most events.
        /// </summary>
        private const string Exception = "exception";
        private const string Message = "message";
        private const string WorkoutId = "workoutId";

        /// <summary>
        /// Posts under the FenrevioVideoException event name, with the exception type, message and
        /// workout id.
        /// </summary>
        public static Task FailedToStartWorkoutHandledException(this IWolfAnalytics analytics, Exception exception, string workoutId)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message },
                { WorkoutId, workoutId }
            };

            return analytics.PostEvent(EventWorkoutFailureFenrevioVideoException, dict);
        }

        /// <summary>
        /// The error code is sent as its integer value under the key errorCode, taken from nameof;
        /// exception type and message are added only when an exception is given.
        /// </summary>
        public static Task FailedToStartWorkout(this IWolfAnalytics analytics, ErrorCode errorCode, string workoutId, Exception exception = null)
        {
            var dict = new Dictionary<string, object>
            {
                { nameof(errorCode), (int)errorCode },
                { WorkoutId, workoutId }
            };

            if (exception != null)
            {
                dict[Exception] = exception.GetType().ToString();
                dict[Message] = exception.Message;
            }

            return analytics.PostEvent(EventWorkoutFailure, dict);
        }

        /// <summary>
        /// Adds the billing plugin's purchase error as text. An argument whose static type is
        /// InAppBillingPurchaseException picks this overload over the plain Exception one.
        /// </summary>
        public static Task HandledInAppBillingPurchaseException(this IWolfAnalytics analytics, InAppBillingPurchaseException exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message },
                { "purchaseError", exception.PurchaseError.ToString() }
            };

            return analytics.PostEvent(InAppBillingPurchaseFailure, dict);
        }

        /// <summary>
        /// Sends the exception's UserError and IsFatalError values alongside its type and message.
        /// </summary>
        public static Task HandledInAppPurchaseException(this IWolfAnalytics analytics, InAppPurchaseException exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message },
                { "userError", exception.UserError },
                { "isFatal", exception.IsFatalError }
            };

            return analytics.PostEvent(InAppPurchaseFailure, dict);
        }

        /// <summary>
        /// Shares the InAppPurchaseException event name with the method above but carries only type
        /// and message, so the two are told apart by their properties.
        /// </summary>
        public static Task HandledInAppUnexpectedPurchaseException(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(InAppPurchaseFailure, dict);
        }

        /// <summary>
        /// Plain Exception overload: same event name as the typed one, without purchaseError.
        /// </summary>
        public static Task HandledInAppBillingPurchaseException(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(InAppBillingPurchaseFailure, dict);
        }

        /// <summary>
        /// Records whatever exception is passed in, with type and message, under the ViewPager
        /// event name.
        /// </summary>
        public static Task HandledViewPagerBug(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(ViewPagerBug, dict);
        }

        /// <summary>
        /// Sends the diagnostics error value as text in place of the exception message.
        /// </summary>
        public static Task HandledNetworkDiagnosticsError(this IWolfAnalytics analytics, fenreVio.NetworkDiagnostics.NetworkDiagnosticsException exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { "error", exception.Error.ToString() }
            };

            return analytics.PostEvent(NetworkDiagnosticsError, dict);
        }

        /// <summary>
        /// This method and the next two differ only in event name; each sends type and message.
        /// </summary>
        public static Task HandledSetUpOrientationError(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(SetUpOrientationError, dict);
        }

        public static Task HandledUnobservedIoException(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(UnobservedIoException, dict);
        }

        public static Task HandledWifiTimeoutError(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(WifiTimeoutError, dict);
        }

        /// <summary>
        /// Both buffer-size methods post under the same Invalid Buffer Size event; their fixed
        /// messages and argument keys, taken from parameter names, tell them apart.
        /// </summary>
        public static Task HandledInvalidBufferSize(this IWolfAnalytics analytics, int minBufferMs, int maxBufferMs)
        {
            var dict = new Dictionary<string, object>
            {
                { Message, "exoplayer-ab-maxBufferMs cannot be less than exoplayer-ab-minBufferVideoMs. Using defaults for both." },
                { nameof(minBufferMs), minBufferMs },
                { nameof(maxBufferMs), maxBufferMs }
            };

            return analytics.PostEvent(InvalidBufferSize, dict);
        }

        /// <summary>
        /// Here the second key is playbackBufferMs instead of maxBufferMs.
        /// </summary>
        public static Task HandledInvalidPlaybackBufferSize(this IWolfAnalytics analytics, int minBufferMs, int playbackBufferMs)
        {
            var dict = new Dictionary<string, object>
            {
                { Message, "exoplayer-ab-minBufferForPlaybackMs cannot be less than exoplayer-ab-minBufferVideoMs. Setting playback equals min." },
                { nameof(minBufferMs), minBufferMs },
                { nameof(playbackBufferMs), playbackBufferMs }
            };

            return analytics.PostEvent(InvalidBufferSize, dict);
        }

        /// <summary>
        /// Same shape as the other type-and-message methods, under the headphone connection event
        /// name.
        /// </summary>
        public static Task HandleConnectToHeadphoneError(this IWolfAnalytics analytics, Exception exception)
        {
            var dict = new Dictionary<string, object>
            {
                { Exception, exception.GetType().ToString() },
                { Message, exception.Message }
            };

            return analytics.PostEvent(ConnectToHeadphoneError, dict);
        }
    }
}
