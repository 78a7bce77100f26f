/*
 * Declares a disposable, hardware-dependent metric holding a numeric value, its display string,
 * and label variants for units, subtitles, extended text and phones.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics
{
    using Shire.Core.Interfaces;
    using System;

    public interface IMetric : IHardwareDependent, IDisposable
    {
        IconType Icon { get; }

        double MetricValue { get; }

        string Metric { get; }

        string Label { get; }

        string UnitLabel { get; }

        string SubtitleLabel { get; }

        string ExtendedLabel { get; }

        string PhoneLabel { get; }
    }
}
