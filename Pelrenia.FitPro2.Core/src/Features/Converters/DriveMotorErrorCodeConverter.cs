/*
 * Truncates the float to int and casts it to DriveMotorErrorCode; any integer is accepted, whether
 * or not the enum names it.
 */
namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class DriveMotorErrorCodeConverter : ConverterBase<DriveMotorErrorCode>
  {
    public override DriveMotorErrorCode ConvertFromFloat(float raw)
    {
      return (DriveMotorErrorCode)(int)raw;
    }

    public override float ConvertToFloat(DriveMotorErrorCode data)
    {
      return (int)data;
    }
  }
}
