/*
 * Truncates the float to int to get a SystemMode. A number the enum does not name passes here but
 * makes ToConsoleState throw.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class SystemModeConverter : ConverterBase<SystemMode>
  {
    public override SystemMode ConvertFromFloat(float raw)
    {
      return (SystemMode)(int)raw;
    }

    public override float ConvertToFloat(SystemMode data)
    {
      return (int)data;
    }
  }
}
