/*
 * Base for bit-field converters of one type T: subclasses supply both Convert methods and Size,
 * and the untyped DataToBytes and BytesToData go through them.
 */
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    public abstract class ConverterBase<T> : IBitFieldConverter<T>
    {
        protected ConverterBase(int size)
        {
            Size = size;
        }

        public int Size { get; protected set; }

        public Type DataType { get; } = typeof (T);

        public abstract byte[] Convert(T data);

        public byte[] DataToBytes(object data)
        {
            // A data object that is not a T makes this cast throw.
            return Convert((T) data);
        }

        public object BytesToData(byte[] bytes)
        {
            return Convert(bytes);
        }

        public abstract T Convert(byte[] bytes);
    }
}
