/*
 * Abstract base for level-change handlers that keeps the notification and workout-feature services
 * given at construction and exposes a settable workout runner, scaling control adapter and metrics
 * manager. Subclasses must implement Start and Stop.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Services;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;

namespace Shire.Core
{
  public abstract class AbstractChangeLevel : IChangeLevel, System.IDisposable
  {
    protected readonly IInAppNotificationService inAppNotificationService;
    protected readonly IWorkoutFeatureService workoutFeatureService;

    public IWorkoutRunner RunningOverrides { get; set; }
    public IScalingControlAdapter ControlAdapter { get; set; }
    public IInWorkoutMetricsManager InWorkoutMetricsManager { get; set; }

    protected AbstractChangeLevel(IInAppNotificationService inAppNotificationService, IWorkoutFeatureService workoutFeatureService)
    {
      this.inAppNotificationService = inAppNotificationService;
      this.workoutFeatureService = workoutFeatureService;
    }

    public abstract void Start();

    public abstract void Stop();

    /// <summary>
    /// Does nothing here; subclasses override it to react when the user changes a level.
    /// </summary>
    public virtual void UserChangedLevel(MetricType metricType, double currValue)
    {
    }

    public virtual void Dispose()
    {
    }
  }
}
