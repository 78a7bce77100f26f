/*
 * Runs an async workout scale check at a given log level, and injects scale levels or pause
 * triggers.
 */
using fenreVio.Api.Gateway.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Services.Pulse
{
    public interface IActivePulseService
    {
        Task<WorkoutScaleResponse> WorkoutScaleCheck(WorkoutScaleRequest workoutScaleRequest, string logLevel);
        void InjectScale(ActivePulseService.InjectScaleLevel scaleLevel);
        void InjectTriggerPause();
    }
}
