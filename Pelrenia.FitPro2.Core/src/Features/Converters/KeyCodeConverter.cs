/*
 * Truncates the float to int to get a KeyCode. Unnamed numbers later reach ConvertToShared, which
 * maps them to Unknown.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class KeyCodeConverter : ConverterBase<KeyCode>
  {
    public override KeyCode ConvertFromFloat(float raw)
    {
      return (KeyCode)(int)raw;
    }

    public override float ConvertToFloat(KeyCode data)
    {
      return (int)data;
    }
  }
}
