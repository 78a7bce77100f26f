/*
 * Truncates the float toward zero to int before casting, so 2.9 reads as 2. Writing returns the
 * enum's integer value.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class CalibrationStateConverter : ConverterBase<CalibrationState>
  {
    public override CalibrationState ConvertFromFloat(float raw)
    {
      return (CalibrationState)(int)raw;
    }

    public override float ConvertToFloat(CalibrationState data)
    {
      return (int)data;
    }
  }
}
