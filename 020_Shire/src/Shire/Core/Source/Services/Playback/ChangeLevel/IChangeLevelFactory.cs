/*
 * Creates an IChangeLevel for a given ScalingMode. The control adapter, workout runner and metrics
 * manager are set-only properties that callers assign, and the factory is disposable.
 */
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using System;

namespace Shire.Core.Source.Services.Playback.ChangeLevel
{
    public interface IChangeLevelFactory: IDisposable
    {
        IScalingControlAdapter ControlAdapter { set; }
        IWorkoutRunner RunningOverrides { set; }

        IInWorkoutMetricsManager InWorkoutMetricsManager { set; }
        IChangeLevel ChangeLevel(ScalingMode modeChange);
    }
}
