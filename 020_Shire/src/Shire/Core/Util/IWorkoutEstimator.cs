/*
 * Estimates stats for a workout on its console. It can optionally hold a constant Mps value, and
 * the cache is used unless turned off.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using System.Threading.Tasks;

namespace Shire.Core.Util
{
    public interface IWorkoutEstimator
    {
        FenreVioProConsole Console { get; }
        Task<WorkoutEstimator.Stats> Estimate(Workout workout, double? constantMps = null, bool useCache = true);
    }
}
