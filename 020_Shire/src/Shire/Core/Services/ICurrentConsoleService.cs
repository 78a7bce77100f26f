/*
 * Tracks which fitness console is in use, with separate physical, attached and active consoles,
 * plus remembered BLE and USB machines, last-known console details and HLS video support, and
 * publishes each console change through an observable.
 */
using fenreVio.Video;
using Shire.Core.Util;
using Shire.Core.Util.Hardware;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Connection;
using System;
using System.Threading.Tasks;
using Shire.Core.Usb.Connection;
using Shire.Core.FitPro.Console;

namespace Shire.Core.Services
{
    public interface ICurrentConsoleService : IClubService
    {
        FenreVioProConsole Console { get; set; }

        ConsoleType ConsoleType { get; }

        FenreVioProConsole PhysicalConsole { get; }

        FenreVioProConsole ActiveConsole { get; }

        FenreVioProConsole AttachedConsole { get; set; }

        bool IsAttachedConsoleActive { get; set; }

        IUsbDevice CurrentUsbMachine { get; }

        /// <summary>
        /// SavedBleMachineId is nullable, so callers must handle the case where no BLE machine id
        /// is held.
        /// </summary>
        Guid? SavedBleMachineId { get; }

        void RememberBleMachineId(Guid guid);
        void ForgetBleMachineId(Guid guid);
        void ForgetLastConnectedBleMachine();

        /// <summary>
        /// CurrentConsoleType is nullable; GetCurrentConsoleType instead takes a caller-supplied
        /// default and returns a non-nullable ConsoleType.
        /// </summary>
        ConsoleType? CurrentConsoleType { get; }

        ConsoleType GetCurrentConsoleType(ConsoleType defaultValue);

        ConsoleType LastKnownConsoleType { get; set; }

        MockType? LastMockType { get; set; }

        bool LastConsoleWasNonConnected { get; set; }

        HlsSupported HlsVideoSupported { get; set; }

        HlsSupported CheckForHlsSupport();

        bool IsInWorkout { get; }

        bool IsBuiltinClub { get; }

        bool IsCurrentConsoleClub { get; }

        IObservable<FenreVioProConsole> WhenConsoleChanged { get; }

        Task<IWorkoutEstimator> GetEstimator();

        /// <summary>
        /// The factory turns the USB device into a console; the TaskCompletionSource is optional
        /// and defaults to null, so callers can skip it.
        /// </summary>
        void ConnectAndRememberUsbMachine<T>(T device, Func<T, FenreVioProConsole> createConsoleFunc, TaskCompletionSource<object> tcsConnected = null) where T : IUsbDevice;

        IFitnessConsoleManager FitnessConsoleManager { get; }
    }
}
