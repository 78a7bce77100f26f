/*
 * An attribute that tags a feature with its converter and a read-only flag. The constructor
 * fetches the shared instance from ConverterMap and throws KeyNotFoundException if the type is
 * unregistered.
 */
using System;
using Pelrenia.FitPro2.Core.Features.Converters;

namespace Pelrenia.FitPro2.Core.Features
{
  internal class FeatureInfo
      : Attribute
  {
    public IFeatureConverter Converter { get; }
    public Type ConverterType { get; }
    public bool ReadOnly { get; }

    public FeatureInfo(Type converterType, bool readOnly = false)
    {
      this.ConverterType = converterType;
      this.Converter = ConverterMap.Entries[converterType];
      this.ReadOnly = readOnly;
    }
  }
}
