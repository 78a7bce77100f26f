/*
 * Declares the bootloader steps a device-specific loader must provide: resetting the board,
 * entering the bootloader, sending a parsed firmware file and exiting.
 */
using System;
using System.Threading.Tasks;

using System.Reactive.Subjects;

namespace Shire.Core.Usb.Firmware
{
    public abstract class BaseBootLoader
    {
        /// <summary>
        /// Implementations push progress values here, and subscribers see them through
        /// UpdateProgress.
        /// </summary>
        protected Subject<float> updateProgress = new Subject<float>();

        public IObservable<float> UpdateProgress => updateProgress;

        public abstract Task<bool> ResetBrainBoard();

        public abstract Task<bool> EnterBootloader();

        public abstract Task<bool> SendFirmware(BaseFirmwareFile firmwareFile);

        public abstract void ExitBootloader();
    }
}
