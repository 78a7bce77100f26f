/*
 * Maps the machine's SystemMode to the shared ConsoleState. BootUp and Maintenance both report
 * Initialising, Dmk reports CalibrationMode, and any unlisted value throws
 * ArgumentOutOfRangeException.
 */
using Pelrenia.Core.Console;

namespace Pelrenia.FitPro2.Core.DataObjects
{
  internal static class SystemModeExtensions
  {
    public static ConsoleState ToConsoleState(this SystemMode mode)
    {
      switch (mode)
      {
        case SystemMode.BootUp:
        case SystemMode.Maintenance:
          {
            return ConsoleState.Initialising;
          }

        case SystemMode.Idle:
          {
            return ConsoleState.Idle;
          }

        case SystemMode.Workout:
          {
            return ConsoleState.Workout;
          }

        case SystemMode.Dmk:
          {
            return ConsoleState.CalibrationMode;
          }

        case SystemMode.Error:
          {
            return ConsoleState.Error;
          }

        default:
          {
            throw new System.ArgumentOutOfRangeException(nameof(mode), mode, null);
          }
      }
    }
  }
}
