/*
 * Truncates the float to int to get a WorkoutState. An unnamed number passes here but makes
 * ToConsoleState throw.
 */
using Pelrenia.FitPro2.Core.DataObjects;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
  internal class WorkoutStateConverter : ConverterBase<WorkoutState>
  {
    public override WorkoutState ConvertFromFloat(float raw)
    {
      return (WorkoutState)(int)raw;
    }

    public override float ConvertToFloat(WorkoutState data)
    {
      return (int)data;
    }
  }
}
