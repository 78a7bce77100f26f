/*
 * Names workout-control metrics: speed, incline and resistance each get software changes, hardware
 * changes and average change, followed by slider count, slider time and console-state duration.
 */
namespace Shire.Core.Source.Api.FenreVio.Gateway.DataObjects
{
    public enum WorkoutControlChangeMetric
    {
        SoftwareSpeedChanges,
        HardwareSpeedChanges,
        AverageSpeedChange,

        SoftwareInclineChanges,
        HardwareInclineChanges,
        AverageInclineChange,

        SoftwareResistanceChanges,
        HardwareResistanceChanges,
        AverageResistanceChange,

        SoftwareSlidersCount,
        SoftwareSlidersTime,
        ConsoleStateDuration,
    }
}
