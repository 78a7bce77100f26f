/*
 * Decodes a 14-byte key record; encoding is unsupported and throws NotSupportedException.
 */
using System;
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class KeyObjConverter : ConverterBase<KeyObj>
    {
        public KeyObjConverter(int size = 14) : base(size)
        {
        }

        public override byte[] Convert(KeyObj data)
        {
            throw new NotSupportedException();
        }

        public override KeyObj Convert(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                // Fields are read in order as a 2-byte index, an 8-byte stack value and two 2-byte
                // codes, 14 bytes in all; a shorter array throws EndOfStreamException.
                var keyIndex = reader.ReadUInt16();
                var devStack = reader.ReadUInt64();
                var desCode = reader.ReadUInt16();
                var desCheckCode = reader.ReadUInt16();
                return new KeyObj(keyIndex, devStack, desCode, desCheckCode);
            }
        }
    }
}
