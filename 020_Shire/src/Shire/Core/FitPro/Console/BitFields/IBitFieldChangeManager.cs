/*
 * Publishes metric, state, fan, activation-lock, key, start-request and pause-countdown changes as
 * observable streams, alongside pause-override timing values. The Bits property holds the current
 * bit-field values. Three mutable lists let callers add filters, substitutes and decorators. The
 * filter and decorator methods shown each receive a field, its new value and those bit-field
 * values, so each can judge a change against the full current set.
 */
using System;
using System.Collections.Generic;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.BitFields
{
    public interface IBitFieldChangeManager : IDisposable
    {
        bool PauseOverrideEnabled { get; set; }

        int PauseOverrideTime { get; }

        int LastPausedTime { get; }

        /// <summary>
        /// The calories that was the paused time when PO was enabled
        /// </summary>
        /// <value>The pause override calories.</value>
        double PauseOverrideCalories { get; }

        int PauseTimeoutRemaining { get; }

        IObservable<MetricChange> WhenMetricChanged { get; }

        IObservable<StateChange> WhenStateChanged { get; }

        IObservable<FanStateChange> WhenFanStateChanged { get; }

        IObservable<GenericStateChange<ActivationLockState>> WhenActivationStateChanged { get; }

        IObservable<bool> WhenStartRequestedChanged { get; }

        IObservable<KeyObj> WhenKeyCodeObserved { get; }

        IObservable<int> WhenPauseRemainingChanged { get; }

        IObservable<bool> WhenIsReadyToDisconnectChanged { get; }

        IObservable<bool> WhenIsClubUnitChanged { get; }

        TimeSpan BufferDelay { get; set; }

        /// <summary>
        /// Getter-only, yet the list itself is mutable, so callers add or remove entries rather
        /// than replace it; the same holds for Substitutes and Filters.
        /// </summary>
        List<IBitFieldDecorator> Decorators { get; }

        List<IBitFieldSubstitute> Substitutes { get; }

        List<IBitFieldFilter> Filters { get; }

        IBitFieldValues Bits { get; set; }

        void RetriggerCurrentStateChange();

        /// <summary>
        /// Both arguments default to zero, so a bare Reinitialize() passes no extra or paused time.
        /// </summary>
        void Reinitialize(int extraTime = 0, int pausedTime = 0);

        void StartPauseOverrideProcessing(bool emulatePausedTime = false);

        void StopPauseOverrideProcessing();
    }

    /// <summary>
    /// Both methods take identical parameters, so a caller can ask CanDecorate first and only then
    /// call DecorateChange, which returns a double.
    /// </summary>
    public interface IBitFieldDecorator
    {
        bool CanDecorate(BitField bit, double newValue, IBitFieldValues bits);
        double DecorateChange(BitField bit, double newValue, IBitFieldValues bits);
    }

    public interface IBitFieldFilter
    {
        bool ShouldDiscard(BitField bit, double newValue, IBitFieldValues bits);
    }
}
