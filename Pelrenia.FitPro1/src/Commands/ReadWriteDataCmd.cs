/*
 * Builds one combined write-and-read request for a set of bit fields and applies the device's
 * reply to a fitness value updater. The constructor sorts both field lists by numeric bit field
 * and drops read-only fields from the write list. RequestContentBytes encodes a write section
 * followed by a read section; each holds a section count and one header byte per group of eight
 * fields, and the write values are appended to the write section. SetResponseBytes walks the read
 * fields in the same sorted order, each consuming its converter's Size bytes. It pushes the
 * decoded values to the updater in one batch and then mirrors the written values there too.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using fenreVio.Collections;
using fenreVio.Logger;
using MoreLinq;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.FitPro1.Utils;

namespace Pelrenia.FitPro1.Commands
{
    class ReadWriteDataCmd : CommandBase<bool>
    {
        public new const string LogTag = "FitPro";
        public const int StaticReadDelayMs = 80; 
        private readonly IFitnessValueUpdater fitnessValueUpdater;
        /// <summary>
        /// Stays zero until RequestContentBytes has built the content, so ContentLength is only
        /// meaningful after that call.
        /// </summary>
        private int _contentLength;

        public override int ReadDelayMs => StaticReadDelayMs;
        public override int ResponseTimeoutMs => 1000;

        public override int ContentLength => _contentLength;
        public override Command Id => Command.ReadWriteData;
        public virtual List<IBitFieldCommItem> ReadComms { get; }
        public List<IBitFieldCommItem> WriteComms { get; }

        /// <summary>
        /// Holds only fields whose value the updater accepted; entries are overwritten per field
        /// and are never cleared between responses.
        /// </summary>
        public Dictionary<BitField, object> UpdatedBitFields { get; } = new Dictionary<BitField, object>();

        public ReadWriteDataCmd(Device device, IFitnessValueUpdater fitnessValueUpdater, IEnumerable<IBitFieldCommItem> readFields = null, IEnumerable<IBitFieldCommItem> writeFields = null) : base(device)
        {
            this.fitnessValueUpdater = fitnessValueUpdater;
            // The response carries read values back to back with no per-field tags, so they are
            // parsed in this ascending order, field by field.
            ReadComms = readFields?.OrderBy(x => (int) x.BitField).ToList();
            // A field whose attribute lookup fails counts as read-only and is left out here, with
            // the failure logged by IsReadOnly.
            WriteComms = writeFields?.Where(x => !x.BitField.IsReadOnly()).OrderBy(x => (int)x.BitField).ToList();
            // The read timer started here is ended only after every read field of a response has
            // parsed without error.
            if (!ReadComms.IsNullOrEmpty())
                Timers.ReadTimer.Start();
        }

        protected override byte[] RequestContentBytes()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            using (var writeBytes = GetBytesForReadWriteValues(WriteComms, true))
            using (var readBytes = GetBytesForReadWriteValues(ReadComms))
            {
                bw.Write(writeBytes.ToArray());
                bw.Write(readBytes.ToArray());
                var bytes = ms.ToArray();
                _contentLength = bytes.Length;
                return bytes;
            }
        }

        /// <summary>
        /// Layout: a section-count byte, then one header byte per section, where section i holds
        /// the fields whose value divided by 8 is i. For example, fields 3 and 17 give a count of
        /// 17/8+1 = 3, with headers for sections 0, 1 (no fields) and 2. For writes, each item's
        /// request bytes follow in sorted order. An empty list yields the single byte 0x00, meaning
        /// no sections.
        /// </summary>
        private MemoryStream GetBytesForReadWriteValues(List<IBitFieldCommItem> comms, bool isWrite = false)
        {
            var stream = new MemoryStream();
            if (comms.IsNullOrEmpty())
            {
                stream.WriteByte(0x00);
                return stream;
            }

            var maxBitField = comms.MaxBy(x => x.BitField);
            var totalBytes = maxBitField == null ? 0 : (int) maxBitField.FirstOrDefault().BitField / 8 + 1;
            stream.WriteByte((byte) totalBytes);

            //1. Write all the Count byte
            for (var i = 0; i < totalBytes; i++)
            {
                var headerBytes = EquipmentUtil.GetHeaderDataBitBytesForSection(comms.Where(x => (int) x.BitField / 8 == i)
                    .Select(x => (int) x.BitField));
                stream.WriteByte(headerBytes);
            }

            if (isWrite)
                comms.ForEach(x => x.GetRequestBytes().ForEach(x => stream.WriteByte(x)));

            return stream;
        }

        public override bool SetResponseBytes(byte[] bytes)
        {
            // Every item's response is reset to null before parsing. A non-Done status then
            // returns false before any field is read.
            base.SetResponseBytes(bytes);
            Received = System.BitConverter.ToString(bytes);
            ReadComms?.ForEach(x => x.SetResponseBytes(null));
            WriteComms?.ForEach(x => x.SetResponseBytes(null));
            if (Status != CmdStatus.Done)
            {
                Log.Trace(LogTag, $"Read/Write was not successful: {Status}");
                return false;
            }

            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                // Skips the four bytes that precede the field values.
                br.ReadBytes(4);
                // The batch is closed in the finally block, so it also ends when a failing read
                // field returns false midway.
                this.fitnessValueUpdater.BeginBatchUpdate();
                try
                {
                    if (ReadComms != null)
                    {
                        foreach (var comm in ReadComms)
                        {
                            try
                            {
                                ProcessBitFieldCommItem(comm, br);
                            }
                            catch
                            {
                                // One failing field abandons the rest: later fields are not
                                // parsed, the read timer is not ended, and the write values are
                                // not mirrored.
                                return false;
                            }
                        }

                        Timers.ReadTimer.End();
                    }

                    // Written values are applied to the updater only after all reads succeeded.
                    if (WriteComms != null && Status == CmdStatus.Done)
                    {
                        foreach (var writeComm in WriteComms)
                        {
                            ProcessBitFieldWriteComm(writeComm);
                        }
                    }
                }
                finally
                {
                    this.fitnessValueUpdater.EndBatchUpdate();
                }
                
                return true;
            }
        }

        /// <summary>
        /// Skips a null request value and a WorkoutMode of Resume. Other WorkoutMode values are
        /// turned into a console state first, and everything else is passed on as sent. A field
        /// with no FitnessValue counterpart makes .Value throw, which lands in the catch and is
        /// only logged.
        /// </summary>
        private void ProcessBitFieldWriteComm(IBitFieldCommItem writeComm)
        {
            try
            {
                if (writeComm.RequestData == null)
                {
                    return;
                }
            
                if (writeComm.BitField == BitField.WorkoutMode && writeComm.RequestData as WorkoutMode? == WorkoutMode.Resume)
                    return;

                if (writeComm.BitField == BitField.WorkoutMode)
                {
                    if (writeComm.RequestData is WorkoutMode workoutMode)
                        this.fitnessValueUpdater.SetValue(writeComm.BitField.ToFitnessValue().Value, workoutMode.ToConsoleState());
                }
                else
                {
                    this.fitnessValueUpdater.SetValue(writeComm.BitField.ToFitnessValue().Value, writeComm.RequestData);
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(LogTag, $"Error thrown setting bit field value", ex);
            }
        }

        private void ProcessBitFieldCommItem(IBitFieldCommItem comm, BinaryReader reader)
        {
            var converter = comm.BitField.GetConverter();
            // Bytes are consumed for every read field, including fields with no FitnessValue
            // counterpart, so later fields stay aligned; such fields are otherwise ignored apart
            // from the error ToFitnessValue logs.
            var bytes = reader.ReadBytes(converter.Size);
            try
            {
                var data = converter.BytesToData(bytes);
                if (comm.BitField == BitField.WorkoutMode && data is WorkoutMode workoutMode)
                {
                    // Convert workout mode from WorkoutMode -> Pelrenia.Core.DataObjects.ConsoleState.
                    data = workoutMode.ToConsoleState();
                }
                if (comm.BitField.ToFitnessValue().HasValue)
                {
                    // The value goes into UpdatedBitFields only when SetValue reports that it
                    // accepted it.
                    if (this.fitnessValueUpdater.SetValue(comm.BitField.ToFitnessValue().Value, data))
                    {
                        UpdatedBitFields[comm.BitField] = data;
                    }
                }
            }
            catch (FitnessValueArgumentOutOfRangeException ex)
            {
                Log.Error(LogTag, ex.Message);
                throw;
            }
            catch (FitnessValueArgumentTypeException ex)
            {
                Log.Error(LogTag, ex.Message);
                throw;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // Logs the converter type, its Size and the raw bytes in hex; like every catch
                // here it rethrows, which makes SetResponseBytes return false.
                Log.Error(LogTag, $"{converter.GetType()} conversion failed, size {converter.Size}, byte data {System.BitConverter.ToString(bytes)}, bit field {comm.BitField}");
                throw;
            }
            catch (System.Exception ex)
            {
                Log.Error(LogTag, $"{comm.BitField}: Failed to SetResponseBytes due to {ex}");
                throw;
            }
        }
    }
}
