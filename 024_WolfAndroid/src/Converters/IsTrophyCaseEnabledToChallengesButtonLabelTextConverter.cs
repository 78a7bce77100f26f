using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The label of the toolbar's challenges button: "Trophy Case" when the trophy case replaces the challenges.
    /// </summary>
    public class IsTrophyCaseEnabledToChallengesButtonLabelTextConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? AppStrings.TrophyCase : AppStrings.challenges;
        }
    }
}
