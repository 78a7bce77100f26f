/*
 * Maps the device system settings record to typed fields and back. Bytes 0-9 hold the UI mode,
 * clock format, language, sound, units, step-total mask, a flag byte and the heart-rate interval.
 * Byte 11 gives the count of screen bytes that follow from offset 12. LogTotals is read and
 * written bit by bit through the IsXStepsInTotal properties, and Flag0 spreads its bits over five
 * booleans on set and rebuilds the byte on get. Parse and CreateWriteRequest must use the same
 * offsets.
 */
using System;
using System.Linq;
using Shire.Core.FitPro.Communication;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    public class SystemSettings : WearableDataObject, IMarkdown, IWearableDataObjectWriter
    {
        #region Enums

        /// <summary>
        /// Bit masks within LogTotals that choose which step categories count toward the total.
        /// </summary>
        private enum StepTotal
        {
            Walk = 0x80,
            Run = 0x40,
            Cycle = 0x20,
            Other = 0x10
        }

        #endregion
        #region Members

        public int UiMode;
        
        public bool Is12Hour;
        
        public byte Language;
        
        public bool IsBuzzerEnabled;
        
        public bool IsVibratorEnabled;
        
        public bool IsMetric;

        public byte LogTotals;
        
        public bool IsFlipped;
        
        public bool AreAppleNotificationsEnabled;
        
        public bool IsSleepingHeartRateEnabled;
        
        public bool IsHeartRateDisabled;
        
        public bool IsDoubleTapToAwakeScreenEnabled;
        
        public int HeartRateInterval;
        
        /// <summary>
        /// Returns 0 when ScreenList has been set to null.
        /// </summary>
        public int ScreenListLength { get { return ScreenList?.Length ?? 0; } }

        public byte[] ScreenList = new byte[0];

        public bool IsWalkStepsInTotal { get { return IsStepTotalEnabled(StepTotal.Walk); } set { EnableStepTotal(StepTotal.Walk, value); } }

        public bool IsRunStepsInTotal { get { return IsStepTotalEnabled(StepTotal.Run); } set { EnableStepTotal(StepTotal.Run, value); } }

        public bool IsCycleStepsInTotal { get { return IsStepTotalEnabled(StepTotal.Cycle); } set { EnableStepTotal(StepTotal.Cycle, value); } }

        public bool IsOtherStepsInTotal { get { return IsStepTotalEnabled(StepTotal.Other); } set { EnableStepTotal(StepTotal.Other, value); } }

        #endregion
        #region Constructor

        public SystemSettings()
        {
            
        }

        public SystemSettings(FenreVioProCommunication comm) : base(comm)
        {
            Parse(comm);
        }

        #endregion
            
        #region Static Methods

        public static FenreVioProCommunication CreateReadRequest(Index index)
        {
            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.SystemSettings)[0], true, 44, 44);
        }

        #endregion

        #region Methods

        public void Parse(FenreVioProCommunication comm)
        {
            // UiMode takes the two bytes at offset 0.
            UiMode = comm.GetIntAtIndex(0, 2);
            Is12Hour = comm.GetByteAtIndex(2) == 1;
            Language = comm.GetByteAtIndex(3);
            IsBuzzerEnabled = comm.GetByteAtIndex(4) == 1;
            IsVibratorEnabled = comm.GetByteAtIndex(5) == 1;
            // The unit byte is inverted: 0 means metric, and CreateWriteRequest writes 1 for
            // imperial.
            IsMetric = comm.GetByteAtIndex(6) == 0;
            LogTotals = comm.GetByteAtIndex(7);
            // Setting Flag0 updates the five flag booleans; bits 0x01, 0x02 and 0x20 are not kept
            // anywhere.
            Flag0 = comm.GetByteAtIndex(8);
            HeartRateInterval = comm.GetByteAtIndex(9);
            // Byte 10 is skipped, and byte 11 is the screen count.
            var count = comm.GetByteAtIndex(11);
            // The count sets the array size, so the loop below reads exactly that many bytes from
            // offset 12.
            ScreenList = new byte[count];
            for (var i = 0; i < ScreenListLength; i++)
            {
                ScreenList[i] = comm.GetByteAtIndex(12 + i);
            }
        }

        private bool IsStepTotalEnabled(StepTotal stepTotal)
        {
            // Every mask is 0x10 or higher, so any set bit gives a result above 1.
            return (LogTotals & (byte) stepTotal) > 0x01;
        }

        private void EnableStepTotal(StepTotal stepTotal, bool isEnabled)
        {
            if (isEnabled)
                LogTotals |= (byte) stepTotal;
            else if (IsStepTotalEnabled(stepTotal))
                LogTotals -= (byte) stepTotal;
        }

        public FenreVioProCommunication CreateWriteRequest(Index index)
        {
            // Twelve fixed bytes plus one per screen; byte 10 stays 0.
            var data = new byte[12 + ScreenListLength];
            ByteUtils.SetInt(UiMode, 0, 2, data);
            data[2] = (byte) (Is12Hour ? 1 : 0);
            data[3] = Language;
            data[4] = (byte) (IsBuzzerEnabled ? 1 : 0);
            data[5] = (byte) (IsVibratorEnabled ? 1 : 0);
            data[6] = (byte) (!IsMetric ? 1 : 0);
            data[7] = LogTotals;
            // Rebuilt from the booleans, so bits 0x01, 0x02 and 0x20 that Parse read in go out as
            // 0.
            data[8] = Flag0;
            // The heart-rate interval keeps only its low 8 bits.
            data[9] = (byte) HeartRateInterval;
            data[11] = (byte) ScreenListLength;

            if (ScreenListLength > 0)
            {
                for (var i = 0; i < ScreenListLength; i++)
                {
                    data[12 + i] = ScreenList[i];
                }
            }

            return new FitProCommunication(index.GetIndexesForFileType(Index.FileType.SystemSettings)[0], false, 44, data.Length, data);
        }

        public string FormattedString()
        {
            return $"UiMode:{UiMode} Is12Hour:{Is12Hour} Language:{Language} IsBuzzerEnabled:{IsBuzzerEnabled} IsVibratorEnabled:{IsVibratorEnabled} IsMetric:{IsMetric} IsFlipped:{IsFlipped} Are Apple Notifications Enabled:{AreAppleNotificationsEnabled} IsSleepingHeartRateEnabled:{IsSleepingHeartRateEnabled} IsHeartRateDisabled:{IsHeartRateDisabled} IsDoubleTapToAwakeScreenEnabled:{IsDoubleTapToAwakeScreenEnabled} IsWalkStepsInTotal:{IsWalkStepsInTotal} IsRunStepsInTotal:{IsRunStepsInTotal} IsCycleStepsInTotal:{IsCycleStepsInTotal} IsOtherStepsInTotal:{IsOtherStepsInTotal} HeartRateInterval:{HeartRateInterval}";
        }

        public string Markdown()
        {
            return $"## System Results\n\n* Is 12 Hour Format: {Is12Hour}\n* Is Buzzer Enabled: {IsBuzzerEnabled}\n* Is Vibrator Enabled: {IsVibratorEnabled}\n* Is Metric: {IsMetric}\n* Is Flipped: {IsFlipped}\n* Are Apple Notifications Enabled: {AreAppleNotificationsEnabled}\n* IsSleepingHeartRateEnabled: {IsSleepingHeartRateEnabled}\n* IsHeartRateDisabled: {IsHeartRateDisabled}\n* IsDoubleTapToAwakeScreenEnabled: {IsDoubleTapToAwakeScreenEnabled}\n* IsWalkStepsInTotal: {IsWalkStepsInTotal}\n* IsRunStepsInTotal: {IsRunStepsInTotal}\n* IsCycleStepsInTotal: {IsCycleStepsInTotal}\n* IsOtherStepsInTotal: {IsOtherStepsInTotal}\n* HeartRateInterval: {HeartRateInterval}\n* ScreenListLength: {ScreenListLength}\n* ScreenList: {BitConverter.ToString(ScreenList)}";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Packs five settings into one byte: 0x04 double tap, 0x08 sleeping heart rate, 0x10 heart
        /// rate disabled, 0x40 flipped and 0x80 Apple notifications. For example, flipped plus
        /// Apple notifications gives 0xC0.
        /// </summary>
        public byte Flag0
        {
            get
            {
                // read from right to left
                return (byte)(0x00 | (IsDoubleTapToAwakeScreenEnabled ? 0x04 : 0) | (IsSleepingHeartRateEnabled ? 0x08 : 0) | (IsHeartRateDisabled ? 0x10 : 0) | (IsFlipped ? 0x40 : 0) | (AreAppleNotificationsEnabled ? 0x80 : 0));
            }
            // Any nonzero result of a mask counts as set, so 0x44 turns on double tap and flipped
            // and clears the other three.
            set
            {
                IsDoubleTapToAwakeScreenEnabled = ((value & 0x04) > 0);
                IsSleepingHeartRateEnabled = ((value & 0x08) > 0);
                IsHeartRateDisabled = ((value & 0x10) > 0);
                IsFlipped = ((value & 0x40) > 0);
                AreAppleNotificationsEnabled = ((value & 0x80) > 0);
            }
        }

        #endregion
    }
}
