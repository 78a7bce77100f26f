/*
 * Builds a ReadWriteData request and applies its reply to a shared bit field value store. The
 * request body is a write block followed by a read block. Each block has a section-count byte and
 * one header byte per group of eight bit fields, and only the write block carries value bytes
 * after its headers. The reply skips four bytes and then reads each requested field in ascending
 * id order. Each converted value is pushed into the store, and the changed ones are recorded in
 * UpdatedBitFields. After a successful reply, the requested write values are also stored. The read
 * timer spans from construction to a complete parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shire.Core.Ble.Utils;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MoreLinq;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class ReadWriteDataCmd : CommandBase<bool>
    {
        /// <summary>
        /// A constant, so the 80 ms delay can be read without an instance; ReadDelayMs returns it.
        /// </summary>
        public const int StaticReadDelayMs = 80;
        
        private readonly IBitFieldValueUpdater bitFieldValues;
        /// <summary>
        /// Set only when RequestContentBytes runs, so ContentLength reads 0 until the request has
        /// been built.
        /// </summary>
        private int _contentLength;

        public override int ReadDelayMs
        {
            get { return StaticReadDelayMs; }
        }
		public override int ResponseTimeoutMs
		{
			get { return 1000; }
		}
        public override int ContentLength
        {
            get { return _contentLength; }
        }
        public override Command Id
        {
            get { return Command.ReadWriteData; }
        }
        public virtual List<IBitFieldCommItem> ReadComms { get; private set; }
        public List<IBitFieldCommItem> WriteComms { get; private set; }
        public Dictionary<BitField, object> UpdatedBitFields { get; private set; } = new Dictionary<BitField, object>();


        public ReadWriteDataCmd(Device device, IBitFieldValueUpdater bitFieldValues, IEnumerable<IBitFieldCommItem> readFields = null, IEnumerable<IBitFieldCommItem> writeFields = null)
            : base(device)
        {
            this.bitFieldValues = bitFieldValues;

            // The parse loop reads values in this list's order, so sorting by numeric id lines it
            // up with the ascending bit order of the section headers.
            ReadComms = readFields != null ? readFields.OrderBy(x => (int)x.BitField).ToList() : null;
            // Read-only fields are dropped here, so they get neither a write header bit nor a
            // value.
            WriteComms = writeFields != null ? writeFields.Where(x => !x.BitField.IsReadOnly()).OrderBy(x => (int)x.BitField).ToList() : null;

            // The timer runs only when there is something to read; SetResponseBytes ends it after
            // every read item has parsed.
            if (!ReadComms.IsNullOrEmpty())
                Timers.ReadTimer.Start();
        }

        protected override byte[] RequestContentBytes()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(memoryStream))
                {
                    using (var writeValues = GetBytesForReadWriteValues(WriteComms, true))
                    using (var readValues = GetBytesForReadWriteValues(ReadComms))
                    {
                        writer.Write(writeValues.ToArray());
                        writer.Write(readValues.ToArray());
                    
                        var bytes = memoryStream.ToArray();
                        // With no writes and no reads, the body is two zero count bytes, so
                        // ContentLength becomes 2.
                        _contentLength = bytes.Length;

                        return bytes;
                    }
                }
            }
        }
                
        private MemoryStream GetBytesForReadWriteValues(List<IBitFieldCommItem> comms, bool isWrite = false)
        {
            MemoryStream stream = new MemoryStream();
            // A null or empty list encodes as a single zero section-count byte with no headers.
            if (comms.IsNullOrEmpty())
            {
                stream.WriteByte(0);
                return stream;
            }

            var maxCommItem = comms.MaxBy(x => x.BitField);
            // Each section covers eight ids. A highest field of 17 gives 17/8+1 = 3 sections, for
            // ids 0–7, 8–15 and 16–23.
            int noSections = maxCommItem == null ? 0 : (int)maxCommItem.BitField / 8 + 1;
            stream.WriteByte((byte)noSections);

            for (int i = 0; i < noSections; i++)
            {
                // Every section up to the highest gets a header byte, even one that holds no
                // requested field.
                var headerDataBitBytes = EquipmentUtil.GetHeaderDataBitBytesForSection(comms.Where(x => (int)x.BitField / 8 == i).Select(x => (int)x.BitField));
                stream.WriteByte(headerDataBitBytes);
            }
            
            // Only writes carry values, appended in sorted order after all headers. Reads send
            // headers only.
            if (isWrite)
            {
                foreach (var comm in comms)
                    comm.GetRequestBytes().ForEach(x => stream.WriteByte(x));
            }
            return stream;
        }

        public override bool SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            // Keeps the raw reply as a dash-separated hex string, for example "01-0A".
            Received = BitConverter.ToString(bytes);
            // Every item receives null before the status check, so this happens even for a failed
            // reply.
            ReadComms?.ForEach(x => x.SetResponseBytes(null));

            WriteComms?.ForEach(x => x.SetResponseBytes(null));
            if (Status != CmdStatus.Done)
            {
                Log.Trace("FitPro", $"Read/Write was not successful: {Status}");
                return false;
            }
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    // Field values start after the first four reply bytes.
                    reader.ReadBytes(4); // Throw away
                    if (ReadComms != null)
                    {
                        foreach (var comm in ReadComms)
                        {
                            try
                            {
                                // A failure on any item returns false without ending the read
                                // timer. Values stored for earlier items stay in the store.
                                ProcessBitFieldCommItem(comm, reader);
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        Timers.ReadTimer.End();
                    }

                    // Requested write values become the stored current values once the reply has
                    // parsed.
                    if (WriteComms != null && Status == CmdStatus.Done)
                    {
                        foreach (var comm in WriteComms)
                        {
                            if (comm.RequestData != null)
                            {
                                // A WorkoutMode write of Resume is not stored, so the mode stays
                                // as the reads or earlier writes left it.
                                if (comm.BitField == BitField.WorkoutMode && comm.RequestData as ConsoleState? == ConsoleState.Resume)
                                    continue;
                                bitFieldValues.SetValue(comm.BitField, comm.RequestData);
                            }
                        }
                    }
                    return true;
                }
            }
        }

        private void ProcessBitFieldCommItem(IBitFieldCommItem comm, BinaryReader reader)
        {

            var converter = comm.BitField.GetConverter();
            // The converter's size sets how many bytes this field takes, which advances the reader
            // to the next field.
            var bytes = reader.ReadBytes(converter.Size);
            
            try
            {
                var data = converter.BytesToData(bytes);
                // UpdatedBitFields gains an entry only when SetValue returns true. It is never
                // cleared here, so it accumulates over the command's life.
                if (bitFieldValues.SetValue(comm.BitField, data))
                    UpdatedBitFields[comm.BitField] = data;
            }
            catch (BitFieldArgumentOutOfRangeException exc)
            {
                Log.Error("FitPro", exc.Message);
                throw;
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Error("FitPro", $"{converter.GetType()} conversion failed, size {converter.Size}, byte data {BitConverter.ToString(bytes)}, bit field {comm.BitField}");
                throw;
            }
            catch (Exception exc)
            {
                Log.Error("FitPro", $"{comm.BitField}: Failed to SetResponseBytes due to {exc}");
                throw;
            }
        }
    }
}
