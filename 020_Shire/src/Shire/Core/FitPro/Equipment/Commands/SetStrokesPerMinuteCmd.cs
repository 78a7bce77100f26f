/*
 * Writes a strokes-per-minute value with a hand-built ReadWriteData body rather than through
 * ReadWriteDataCmd. The body is a write block that marks only bit field 110, followed by an empty
 * read block. The value is clamped to 0–255 so that it fits in one byte.
 */
using System.Collections.Generic;
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Mathematics;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class SetStrokesPerMinuteCmd : CommandBase<bool>
    {
        private int _contentLength;
        private readonly byte strokesPerMin;
        
        public override Command Id
        {
            get { return Command.ReadWriteData; }
        }
        public override int ContentLength
        {
            get { return _contentLength; }
        }
        
        public SetStrokesPerMinuteCmd(Device device, int strokesPerMin)
            : base(device)
        {
            this.strokesPerMin = (byte)MathUtils.Clamp(strokesPerMin, 0, 255);
        }

        protected override byte[] RequestContentBytes()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Fourteen sections cover ids 0–111, and field 110 falls in the last one, since
                // 110/8 = 13.
                var noSections = 14;
                memoryStream.WriteByte((byte)noSections);

                // Thirteen zero header bytes for sections 0–12, none of which is written.
                for (int i = 0; i < noSections - 1; i++)
                    memoryStream.WriteByte(0x00);

                var headerDataBitBytes = EquipmentUtil.GetHeaderDataBitBytesForSection(new List<int>{110});
                memoryStream.WriteByte(headerDataBitBytes);
                // One value byte for field 110. The following 0x00 is the read block's section
                // count, meaning nothing is read.
                memoryStream.WriteByte(strokesPerMin);
                memoryStream.WriteByte(0x00);

                var bytes = memoryStream.ToArray();
                // The body is always 1+13+1+1+1 = 17 bytes.
                _contentLength = bytes.Length;
                return bytes;
            }
        }
    }
}
