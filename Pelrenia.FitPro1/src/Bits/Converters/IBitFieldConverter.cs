/*
 * The untyped form lets ConverterMap keep converters of any value type in one dictionary. The
 * generic form adds typed conversions in both directions.
 */
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    public interface IBitFieldConverter
    {
        int Size { get; }
        byte[] DataToBytes(object data);
        object BytesToData(byte[] bytes);
        Type DataType { get; }
    }

    public interface IBitFieldConverter<T> : IBitFieldConverter
    {
        T Convert(byte[] bytes);
        byte[] Convert(T data);
    }
}
