/*
 * Declares the club service contract for the current console: the assigned, physical, active and
 * attached console instances, the current USB device and a remembered BLE machine id, console-type
 * lookups, HLS video support, workout and club flags, and a stream of console changes. The
 * interface fixes only which members callers can rely on; how the console instances relate to one
 * another is left to implementations.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Video;
using Shire.Core.Ble.Connection;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Usb.Connection;
using Shire.Core.Util.Hardware;
using Shire.Core.Util;
using Pelrenia.Core;

namespace Wolf.Core.Services
{
    public interface ICurrentConsoleService : IClubService
    {
        FenreVioProConsole Console { get; set; }
        ConsoleType ConsoleType { get; }

        FenreVioProConsole PhysicalConsole { get; set; }
         FenreVioProConsole ActiveConsole { get; set; }

         FenreVioProConsole AttachedConsole { get; set; }
         bool IsAttachedConsoleActive { get; set; }

        IUsbDevice CurrentUsbMachine { get; }

        Guid? SavedBleMachineId { get; }
        void RememberBleMachineId(Guid guid);
        void ForgetBleMachineId(Guid guid);

        ConsoleType? CurrentConsoleType { get; }

        /// <summary>
        /// Unlike the nullable CurrentConsoleType, this returns a non-null ConsoleType and takes a
        /// caller-supplied default.
        /// </summary>
        ConsoleType GetCurrentConsoleType(ConsoleType defaultValue);
        ConsoleType LastKnownConsoleType { get; set; }
        bool LastConsoleWasNonConnected { get; set; }

        /// <summary>
        /// The console is built from the device by the caller-supplied factory; the completion
        /// source is optional and defaults to null.
        /// </summary>
        void ConnectAndRememberUsbMachine(IUsbDevice device, Func<IUsbDevice, FenreVioProConsole> createConsoleFunc, TaskCompletionSource<object> tcsConnected = null);

        HlsSupported HlsVideoSupported { get; set; }
        HlsSupported CheckForHlsSupport();

        bool IsInWorkout { get; }


        bool IsBuiltinClub { get; }
        bool IsCurrentConsoleClub { get; }

        IObservable<FenreVioProConsole> WhenConsoleChanged { get; }
        Task<IWorkoutEstimator> GetEstimator();

        bool EquipmentlessConsoleOverrideEnabled { get; }
    }
}
