/*
 * Sends analytics to Firebase Analytics through the instance obtained for the given context. The
 * setters pass collection state, user id and user properties straight to Firebase, with property
 * names validated and values normalized by GoogleAnalyticsUtils first. Track converts the property
 * dictionary into an Android Bundle through PutEntries and logs the event with that bundle.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Firebase.Analytics;
using fenreVio.Logger;
using Shire.Core.Analytics;

namespace Shire.Android.Analytics
{
    public class GoogleAnalytics : IGoogleAnalytics
    {
        private readonly FirebaseAnalytics firebaseAnalytics;

        /// <summary>
        /// True on Android API level 24 or lower, compared on the numeric SDK level.
        /// </summary>
        public bool TrackWithWebViewLags => (int)Build.VERSION.SdkInt <= 24;

        public GoogleAnalytics(Context context)
        {
            firebaseAnalytics = FirebaseAnalytics.GetInstance(context);
        }

        public void SetEnabled(bool isEnabled)
        {
            firebaseAnalytics.SetAnalyticsCollectionEnabled(isEnabled);
        }

        public void SetUserId(string id)
        {
            firebaseAnalytics.SetUserId(id);
        }

        public void SetUserProperty(string name, string value)
        {
            GoogleAnalyticsUtils.ValidateUserPropertyName(name);
            value = GoogleAnalyticsUtils.NormalizeUserPropertyValue(value);

            firebaseAnalytics.SetUserProperty(name, value);
        }

        public void Track(string eventName, IDictionary<string, object> properties = null, bool throwIfInvalid = true)
        {
            // A missing or empty dictionary gives a null bundle, so the event is logged without
            // parameters; otherwise the count is used as the bundle's initial capacity.
            var bundle = (properties == null || properties.Count == 0)
                ? null
                : new Bundle(properties.Count);

            PutEntries(properties, bundle, throwIfInvalid);

            firebaseAnalytics.LogEvent(eventName, bundle);
        }

        private void PutEntries(IDictionary<string, object> properties, Bundle bundle, bool throwIfInvalid)
        {
            // Properties go through the shared normalization first, which receives throwIfInvalid
            // for its own checks.
            var checkedProperties = GoogleAnalyticsUtils.NormalizeProperties(properties, throwIfInvalid);

            foreach (var (key, value) in checkedProperties)
            {
                switch (value)
                {
                case string valueString:
                    bundle.PutString(key, valueString);
                    break;

                case long valueLong:
                    bundle.PutLong(key, valueLong);
                    break;

                case double valueDouble:
                    bundle.PutDouble(key, valueDouble);
                    break;

                // A value of any other type is logged as an error and left out, but the event is
                // still sent.
                default:
                    Log.Error("Analytics", $"{nameof(GoogleAnalytics)}:{nameof(PutEntries)} invalid value type for key '{key}': '{value}'");
                    break;
                }
            }
        }
    }
}
