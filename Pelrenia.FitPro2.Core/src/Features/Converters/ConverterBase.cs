using System;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
    /// <summary>
    /// FitPro2 carries every value as a 32-bit float; a converter turns it into the feature's
    /// data type and back.
    /// </summary>
    internal interface IFeatureConverter
    {
        Type DataType { get; }
        object FloatToData(float raw);
        float DataToFloat(object data);
    }

    internal abstract class ConverterBase<T> : IFeatureConverter
    {
        public Type DataType { get; } = typeof(T);

        public abstract T ConvertFromFloat(float raw);
        public abstract float ConvertToFloat(T data);

        public object FloatToData(float raw) => ConvertFromFloat(raw);
        public float DataToFloat(object data) => ConvertToFloat((T) data);
    }

    internal class FloatValueConverter : ConverterBase<float>
    {
        public override float ConvertFromFloat(float raw) => raw;
        public override float ConvertToFloat(float data) => data;
    }

    internal class IntValueConverter : ConverterBase<int>
    {
        public override int ConvertFromFloat(float raw) => (int) Math.Round(raw);
        public override float ConvertToFloat(int data) => data;
    }

    /// <summary>
    /// For features whose value means nothing.
    /// </summary>
    internal class BlankConverter : ConverterBase<object>
    {
        public override object ConvertFromFloat(float raw) => null;
        public override float ConvertToFloat(object data) => 0;
    }
}
