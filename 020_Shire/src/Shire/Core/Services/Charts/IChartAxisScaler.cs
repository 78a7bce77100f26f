/*
 * Maps one double to another for a chart axis, with a switch between metric and imperial units
 * that callers can read or set.
 */
namespace Shire.Core.Services.Charts
{
    public interface IChartAxisScaler
    {
        bool IsMetric { get; set; }

        double ScaleValue(double value);
    }
}
