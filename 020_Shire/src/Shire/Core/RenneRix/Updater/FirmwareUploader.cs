/*
 * Holds the connection and firmware file for an upload and publishes errors, step events and
 * progress as observables, next to named request codes, transfer delays and the packet
 * notification interval.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Wearable;

namespace Shire.Core.RenneRix.Updater
{
    public class FirmwareUploader : IDisposable
    {
        public const int DefaultTransferDelayMillis = 25;
        public const int LongTransferDelayMillis = 75;
        public const int TransferDelay = 25;
        private const byte ValidByteResponse = 0x1;
        /// <summary>
        /// Request codes run from 0x1 to 0x6; replies are marked by 0x10, and 0x11 marks a packet
        /// receipt notification.
        /// </summary>
        private const byte StartDfuRequest = 0x1;
        private const byte InitializeDfuParametersRequest = 0x2;
        private const byte ReceiveFirmwareImageRequest = 0x3;
        private const byte ValidateFirmwareRequest = 0x4;
        private const byte ActivateAndResetRequest = 0x5;
        private const byte ResetRequest = 0x6;
        private const byte ResponseCode = 0x10;
        private const byte PacketReceiptNotificationResponse = 0x11;
        private const byte StartInitPacket = 0x0;
        private const byte EndInitPacket = 0x1;
        private const byte PacketReceiptNotificationRequest = 0x08;

        /// <summary>
        /// Number of packets between receipt notifications.
        /// </summary>
        private const byte PacketsNotificationInterval = 10;

        /// <summary>
        /// Callers see only IObservable views; the Subject fields behind them are protected, so
        /// only this class or a subclass can push values.
        /// </summary>
        public IObservable<UpdateError> WhenUpdateError => whenUpdateError;

        /// <summary>
        /// Status messages for Log for debugging upload issues
        /// </summary>
        public IObservable<UpdateEvent> WhenUpdateEvent => whenUpdateEvent;

        public IObservable<int> WhenUploadFirmwareProgress => whenUploadFirmwareProgress;

        protected readonly Subject<UpdateError> whenUpdateError = new Subject<UpdateError>();
        protected readonly Subject<UpdateEvent> whenUpdateEvent = new Subject<UpdateEvent>();
        protected readonly Subject<int> whenUploadFirmwareProgress = new Subject<int>();

        private FirmwareFile firmwareFile;
        private FenreVioProWearableConnection connection;

        public FirmwareUploader(FenreVioProWearableConnection connection, FirmwareFile firmwareFile)
        {
            this.connection = connection;
            this.firmwareFile = firmwareFile;
        }

        /// <summary>
        /// Dispose only drops the connection and firmware file references; the subjects are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            connection = null;
            firmwareFile = null;
        }

        /// <summary>
        /// Which stage of an update failed, published through WhenUpdateError.
        /// </summary>
        public enum UpdateError
        {
            ConnectionError,
            InitError,
            TransferError,
            ValidationError
        }

        public enum UpdateEvent
        {
            StartDfu,
            SendInitPacket,
            Transfer,
            TransferComplete,
            ActivateAndReset
        }
    }
}
