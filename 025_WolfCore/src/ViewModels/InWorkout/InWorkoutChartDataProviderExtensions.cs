/*
 * Extends InWorkoutChartDataProvider with a lookup of the colour assigned to a chart group type.
 */
namespace Wolf.Core.ViewModels.InWorkout
{
    using System.Reactive.Subjects;
    using System.Linq;
    using fenreVio.Collections;
    using MoreLinq;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using MvvmCross.Platform;
    using Shire.Core.Services;
    using Shire.Core.Util.Extensions;
    using Pelrenia.Core.Console;
    using Pelrenia.Core.Util;
    using Splat;
    using Wolf.Core.Services;
    using Wolf.Core.Services.Charts;
    using Wolf.Core.Services.Theming;
    using Wolf.Core.Services.WorkoutContainer;
    using Wolf.Core.Services.WorkoutContainer.Configurations;
    using MvvmCross.Platform.WeakSubscription;

    public static class InWorkoutChartDataProviderExtensions
    {
        /// <summary>
        /// Returns null when provider or Groups is null or when no group matches. If several groups
        /// share the type, the first one wins. Only chartGroup affects the result.
        /// </summary>
        public static SplatColor? GetColorForChartGroup(this InWorkoutChartDataProvider provider, ChartGroupType chartGroup, Theme currentTheme)
        {
            return provider?.Groups?.FirstOrDefault(x => x.GroupType == chartGroup)?.GroupColor;
        }
    }
}
