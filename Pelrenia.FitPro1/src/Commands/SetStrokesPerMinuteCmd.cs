/*
 * Writes a single strokes-per-minute value through a ReadWriteData request. It uses
 * ReadWriteDataCmd's write-section layout, followed by an empty read section.
 */
using System.Collections.Generic;
using System.IO;
using fenreVio.Mathematics;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.FitPro1.Utils;

namespace Pelrenia.FitPro1.Commands
{
    class SetStrokesPerMinuteCmd : CommandBase<bool>
    {
        private readonly byte strokesPerMin;
        private int _contentLength;
        public override Command Id => Command.ReadWriteData;

        public override int ContentLength => _contentLength;

        public SetStrokesPerMinuteCmd(Device device, int strokesPerMin) : base(device)
        {
            // Clamped to 0–255 so it fits the one data byte that is sent.
            this.strokesPerMin = (byte) MathUtils.Clamp(strokesPerMin, 0, 255);
        }

        protected override byte[] RequestContentBytes()
        {
            using (var ms = new MemoryStream())
            {
                // Field 0x6E falls in section 0x6E / 8 = 13, so 14 sections are declared. Sections
                // 0 to 12 get zero header bytes, followed by the header for section 13, the value
                // byte and a 0x00 read-section count, 17 bytes in all.
                var totalBytes = 14;
                ms.WriteByte((byte)totalBytes);
                for (var i = 0; i < totalBytes - 1; i++)
                {
                    ms.WriteByte(0x00);
                }

                var headerBytes = EquipmentUtil.GetHeaderDataBitBytesForSection(new List<int> {0x6E});

                ms.WriteByte(headerBytes);
                ms.WriteByte(strokesPerMin);
                ms.WriteByte(0x00);

                var bytes = ms.ToArray();
                _contentLength = bytes.Length;
                return bytes;
            }
        }
    }
}
