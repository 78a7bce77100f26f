using Pelrenia.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  /// <summary>
  /// Uses the FanState enum from the shared Pelrenia.Core model, not a FitPro2-local type.
  /// </summary>
  internal class FanStateConverter : ConverterBase<FanState>
  {
    public override FanState ConvertFromFloat(float raw)
    {
      // Truncates toward zero; undefined values pass through as plain numbers.
      return (FanState)(int)raw;
    }

    public override float ConvertToFloat(FanState data)
    {
      return (int)data;
    }
  }
}
