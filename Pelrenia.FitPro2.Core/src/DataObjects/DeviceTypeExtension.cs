/*
 * Converts the FitPro2 DeviceType enum into the shared Pelrenia.Core.ConsoleType. Several device
 * types collapse to Unknown, each remaining listed type maps to exactly one ConsoleType, and any
 * value not named in the switch throws.
 */
using System;

namespace Pelrenia.FitPro2.Core.DataObjects
{
  internal static class DeviceTypeExtension
  {
    internal static Pelrenia.Core.ConsoleType ToConsoleType(this DeviceType deviceType)
    {
      switch (deviceType)
      {
        // These fourteen device types have no matching ConsoleType, so they return Unknown rather
        // than throwing, and callers always get a usable value for them.
        case DeviceType.WristWornWearable:
        case DeviceType.ShoeWornWearable:
        case DeviceType.ControllerType:
        case DeviceType.VibrationExerciseMachine:
        case DeviceType.StairClimber:
        case DeviceType.Skier:
        case DeviceType.FitnessWeightMachine:
        case DeviceType.DoubleStackWeightMachine:
        case DeviceType.DumbbellWeightHolder:
        case DeviceType.SingleJointWeightMachine:
        case DeviceType.DoubleJointWeightMachine:
        case DeviceType.FreeOlympicWeightMachine:
        case DeviceType.Bed:
        case DeviceType.PowerBoard:
          {
            return Pelrenia.Core.ConsoleType.Unknown;
          }

        case DeviceType.Treadmill:
          {
            return Pelrenia.Core.ConsoleType.Treadmill;
          }

        case DeviceType.InclineTrainer:
          {
            return Pelrenia.Core.ConsoleType.InclineTrainer;
          }

        case DeviceType.Elliptical:
          {
            return Pelrenia.Core.ConsoleType.Elliptical;
          }

        case DeviceType.ExerciseBike:
          {
            return Pelrenia.Core.ConsoleType.ExerciseBike;
          }

        case DeviceType.SpinBike:
          {
            return Pelrenia.Core.ConsoleType.SpinBike;
          }

        // VerticalElliptical maps to Stepper, not Elliptical, so the two enums differ in name
        // here.
        case DeviceType.VerticalElliptical:
          {
            return Pelrenia.Core.ConsoleType.Stepper;
          }

        // FreeStrider maps to Striding, another case where the names differ.
        case DeviceType.FreeStrider:
          {
            return Pelrenia.Core.ConsoleType.Striding;
          }

        case DeviceType.Rower:
          {
            return Pelrenia.Core.ConsoleType.Rower;
          }

        // An unlisted value throws ArgumentOutOfRangeException carrying the value. This includes
        // an unnamed number that DeviceTypeConverter produced by casting.
        default:
          throw new ArgumentOutOfRangeException("deviceType", deviceType, null);
      }
    }
  }
}
