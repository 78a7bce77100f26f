/*
 * Reads a float as a DeviceType by truncating to short, so 5.7 gives 5. Writes the short value
 * back as a float.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class DeviceTypeConverter : ConverterBase<DeviceType>
  {
    public override DeviceType ConvertFromFloat(float raw)
    {
      return (DeviceType)(short)raw;
    }

    public override float ConvertToFloat(DeviceType data)
    {
      return (short)data;
    }
  }
}
