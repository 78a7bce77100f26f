/*
 * Reads a 14-byte key record with BinaryReader, in little-endian order: a 16-bit user id, a 64-bit
 * id, a 16-bit type and a final 16-bit value. The record can't be written back, so encoding
 * throws.
 */
using Pelrenia.Core.DataObjects;
using System;
using System.IO;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class KeyObjConverter : ConverterBase<KeyObj>
    {
        public KeyObjConverter() : base(14) { }

        public override byte[] Convert(KeyObj data) => throw new NotSupportedException();

        public override KeyObj Convert(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
            using (var reader = new BinaryReader(ms))
            {
                var userId = reader.ReadUInt16();
                var id = reader.ReadUInt64();
                var type = reader.ReadUInt16();
                var unk = reader.ReadUInt16();
                return new KeyObj(userId, id, type, unk);
            }
        }
    }
}
