/*
 * Declares a bindable, disposable, hardware-dependent slider for one console metric type, with a
 * settable minimum, maximum and mark count, step up and down calls, and a clamp-and-round helper.
 * Requests for user-initiated changes are tracked by a pending flag that has its own observable,
 * alongside the stream of metric value changes.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using Shire.Core.Interfaces;
    using static Shire.Core.FitPro.Console.MetricChange;
    using MvvmCross.Core.ViewModels;
    using System;

    public interface IWorkoutSlider : IMvxNotifyPropertyChanged, IHardwareDependent, IDisposable
    {
        double MetricStepInterval { get; }

        string DisplayPrecision { get; }

        string MetricLabel { get; }

        MetricType MetricType { get; }

        double Minimum { get; set; }

        double Maximum { get; set; }

        double MetricValue { get; }

        double ValueRange { get; }

        int NumberOfMarks { get; set; }

        int[] MarkValues { get; }

        bool UserInitiatedChangePending { get; }

        void StepUp();

        void StepDown();

        double ClampAndRound(double value);

        void RequestUserInitiatedChange(double value);

        /// <summary>
        /// Observable that emits when the metric value changes.
        /// </summary>
        IObservable<double> WhenMetricValueChanged { get; }

        IObservable<bool> WhenUserInitiatedChangePendingChanged { get; }

        void HandleUserTouchedSlider();
    }
}
