using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    /// <summary>
    /// A field converter of fixed size for values of type T.
    /// </summary>
    public abstract class ConverterBase<T> : IBitFieldConverter<T>
    {
        protected ConverterBase(int size)
        {
            Size = size;
        }

        public int Size { get; protected set; }

        public Type DataType { get; } = typeof(T);

        public abstract byte[] Convert(T data);

        public abstract T Convert(byte[] bytes);

        public byte[] DataToBytes(object data) => Convert((T) data);

        public object BytesToData(byte[] bytes) => Convert(bytes);
    }
}
