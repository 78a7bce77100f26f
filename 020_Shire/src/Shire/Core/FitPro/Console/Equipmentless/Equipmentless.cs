using System;
using System.Collections.Concurrent;
using Acr.Logging;
using fenreVio.Api.DataObjects;
using Shire.Core.Ble.HeartRate;
using Shire.Core.FitPro.Console.Mock.Nonconnected;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Shire.Core.Source.Util;
using Shire.Core.Services.Playback;
using Shire.Core.Util;
using Pelrenia.Core.Console;
using Pelrenia.Core;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Equipmentless
{
    public static class EquipmentlessDeviceConstants
    {
        public const Device EquipmentlessDevice = Device.Equipmentless;
        public const Manufacturer EquipmentlessDeviceManufacturer = Manufacturer.Fenrevio;
        public const ConsoleType EquipmentlessConsoleType = ConsoleType.Equipmentless;

        /// <summary>
        /// The identifier used for a console with no equipment. It must not clash with real device
        /// ids.
        /// </summary>
        public const int EquipmentlessDeviceIdentifierNumber = 111;
        public const string EquipmentlessDeviceIdentifierString = "Equipmentless";

        /// <summary>
        /// Pause timeout, likely in seconds given how the other timings are passed.
        /// </summary>
        public const int EquipmentlessDevicePauseTimeout = 600;
    }

    /// <summary>
    /// IEquipmentlessBitFieldValueManager manages the BitFieldValues for Equipmentless workouts, which are effectively an open
    /// loop system that are dependent on user input to mark the parts of the workout, and track the behavior of the system.
    /// </summary>
    public interface IEquipmentlessBitFieldValueManager : IDisposable
    {
        IBitFieldValues CurrentValues { get; }
        ConsoleState CurrentState { get; }
        bool IsPaused { get; }

        NonGenericObservable WhenWorkoutStarted { get; }
        NonGenericObservable WhenWorkoutEnded { get; }
        NonGenericObservable WhenWorkoutPaused { get; }
        NonGenericObservable WhenWorkoutResumed { get; }
        IObservable<IBitFieldValues> WhenValuesUpdated { get; }

        IHeartRateHelper HeartRateHelper { get; set; }

        /// <summary>
        /// Starts the equipmentless workout
        /// </summary>
        void Start();

        /// <summary>
        /// Pausing blocks user input, stops updates to time values
        /// </summary>
        void Pause();
        /// <summary>
        /// Resuming allows user input to be sent, starts updates to time values
        /// </summary>
        void Resume();

        /// <summary>
        /// Changes the amount of time the workout lasts broken down into Warmup/Running/Cooldown. Warmup &amp; Cooldown are optional
        /// 
        /// ex. 10 second warmup, 20 second running, 5 second cooldown
        /// 
        /// `SetWorkoutTimes(10, 20, 5)`
        /// </summary>
        void SetWorkoutTimes(int warmupSeconds, int runningSeconds, int cooldownSeconds);

        /// <summary>
        /// Sets the amount of time before the workout will move to ConsoleState.WorkoutComplete if there are no BasicEquipmentValues 
        /// updates.
        /// 
        /// ex. If you have 300 seconds of cooldown and set the timer to 60 seconds, the workout will move to ConsoleState.WorkoutComplete 
        /// after no updates arrive to the cooldown BitFieldValues for 60 seconds.
        /// </summary>
        void SetCooldownTimeout(int seconds);

        /// <summary>
        /// Forces the workout to move immediately to ConsoleState.WorkoutComplete
        /// </summary>
        void ForceEndWorkout();

        /// <summary>
        /// Skip warmup causes the workout to immediately skip warmup and move to running
        /// </summary>
        void SkipWarmup();

        /// <summary>
        /// Skip to cooldown causes the workout to immediately skip running and move to cooldown
        /// </summary>
        void SkipToCooldown();

        /// <summary>
        /// Updates BitFieldValues for equipmentless workouts using user input
        /// </summary>
        void UpdateBasicEquipmentValues(BasicEquipmentValues basicEquipmentValues);
    }

    public interface IEquipmentlessConsole : FenreVioProConsole, IEquipmentConsole
    {
        /// <summary>
        /// Write-only here, so the console only takes a heart-rate helper and never hands it out.
        /// </summary>
        IHeartRateHelper HeartRateHelper { set; }
    }
}
