/*
 * Turns a bound bool into a view visibility that also depends on one feature flag, which is fixed
 * when the converter is built.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;
using Shire.Core.Services;

namespace Wolf.Android
{
	public class FeatureFlagVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        private readonly FeatureFlags _flag;

        private readonly IFeatureFlagManager featureFlagManager;

        public FeatureFlagVisibilityConverter(
            FeatureFlags flag,
            IFeatureFlagManager featureFlagManager)
        {
            _flag = flag;
            this.featureFlagManager = featureFlagManager;
        }

        /// <summary>
        /// Visible only when the value is true and the manager reports the flag enabled. Because
        /// &amp;&amp; short-circuits, the manager is not queried when the value is false.
        /// </summary>
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture) => value && featureFlagManager.IsFeatureEnabled(_flag)
                ? ViewStates.Visible
                : ViewStates.Gone;
	}
}
