/*
 * Exposes a replay subject of console basic info that keeps only the latest item, so a subscriber
 * joining late immediately receives the most recent value.
 */
#region

using System.Reactive.Linq;
using System.Reactive.Subjects;
using Akavache;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Wolf.Core.ControlModels;
using Wolf.Core.Models;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Services.WorkoutContainer.Metrics;

#endregion

namespace Wolf.Core.Services.MetricUpdates
{
    public class MetricUpdateGenerator
    {
        public ReplaySubject<IConsoleBasicInfo> ReplayConsoleBasicInfoChanged { get; } =
            new ReplaySubject<IConsoleBasicInfo>(1);
    }
}
