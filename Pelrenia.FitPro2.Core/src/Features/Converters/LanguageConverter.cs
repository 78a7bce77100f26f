/*
 * Truncates the float to int and casts it to Language; writing returns the enum's integer value as
 * a float.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class LanguageConverter : ConverterBase<Language>
  {
    public override Language ConvertFromFloat(float raw)
    {
      return (Language)(int)raw;
    }

    public override float ConvertToFloat(Language data)
    {
      return (int)data;
    }
  }
}
