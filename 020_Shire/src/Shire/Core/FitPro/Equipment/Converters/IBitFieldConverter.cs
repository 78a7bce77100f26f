/*
 * Converts between field values and byte arrays, untyped through object and DataType, or typed
 * through T.
 */
using System;

namespace Shire.Core.FitPro.Equipment.Converters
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
