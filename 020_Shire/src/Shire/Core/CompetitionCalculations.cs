/*
 * Estimates exercise power and energy from console readings when the console reports no watts.
 * CalculateWattHours takes the distance and time covered since a CumulativeWattHours snapshot and
 * turns them into speed and grade. From these it gets an oxygen-cost estimate and then watts for
 * the user's weight, and it adds the interval's watt-hours to the snapshot's total. Callers pass
 * that total back through CumulativeWattHours.Update, so the next call measures only the next
 * interval. ShouldCalculateWatts decides whether the estimate is needed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using fenreVio.Api.DataObjects;
using MathNet.Numerics;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core;
using IConsoleBasicInfo = Shire.Core.FitPro.Console.IConsoleBasicInfo;

namespace Shire.Core
{
  public class CumulativeWattHours
  {
    public double WattHours { get; private set; }
    public double Distance { get; private set; }
    public double Time { get; private set; }

    public CumulativeWattHours(double wattHrs, double distance, double time)
    {
      this.WattHours = wattHrs;
      this.Distance = distance;
      this.Time = time;
    }

    public CumulativeWattHours(){}

    public void Update(double wattHours, IConsoleBasicInfo latestBasicInfo)
    {
      // The snapshot moves only when the total changed, so an interval that added nothing keeps
      // the old time and distance as its starting point.
      if (latestBasicInfo == null || wattHours.AlmostEqual(WattHours))
        return;

      WattHours = wattHours;
      Time = latestBasicInfo.RunningTime;
      Distance = latestBasicInfo.DistanceMeters;
    }
  }

  public static class CompetitionCalculations
  {
    public const double DefaultLycanLevel = 0.4;
    public const double DefaultWeight = 85;
    public const double DefaultAge = 45;

    public const double OffEquipmentVO2 = 0.10303;

    /// <param name="kg">In kg</param>
    /// <param name="mps">meters per second</param>
    /// <param name="grade">grade %</param>
    public static double CalculateWatts(double kg, double mps, double grade)
    {
      var v02 = CalculateV02(mps, grade);

      // Example: 85 kg at 2 m/s on a 0 grade gives V02 0.45833, then (0.45833 + 0.11666) × 60 × 85
      // / 10.8 ≈ 271.5 W.
      return ((v02) + 0.11666) * 60 * kg / 10.8;
    }

    public static double CalculateTreadmillOffEquipmentWatts(double kg, double mps, double grade, double multiplier)
    {
      // The multiplier scales only the V02 term, not the 0.11666 constant added afterwards.
      double v02 = (CalculateV02(mps, grade) * multiplier);

      return ((v02) + 0.11666) * 60 * kg / 10.8;
    }

    public static double CalculateAerobicOffEquipmentWatts(double kg, double multiplier)
    {
      // Aerobic machines use a fixed V02 that does not depend on speed or grade.
      double v02 = (OffEquipmentVO2 * multiplier);

      return ((v02) + 0.11666) * 60 * kg / 10.8;
    }

    private static double CalculateV02(double mps, double grade)
    {
      //IF(B13 >=1.8,(0.2*B13 + 0.9*B13*eleGrade), 0.1*B13+
      //1.8*B13*eleGrade)+0.05833333)

      double v02;

      // Below 1.8 m/s one set of coefficients applies and at or above it the other. For example, 1
      // m/s on a 0 grade gives 0.15833.
      if (mps < 1.8)
        v02 = 0.1 * mps + 1.8 * mps * grade + 0.05833;
      else
        v02 = 0.2 * mps + 0.9 * mps * grade + 0.05833333;

      // The floor catches steep negative grades: 2 m/s at −0.3 gives about −0.082, which is raised
      // to 0.0533333.
      return Math.Max(v02, 0.0533333);
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static double CalculateWattHours(User user, IConsoleBasicInfo latestBasicInfo, IConsoleInfo consoleInfo,
      CumulativeWattHours cwh = null)
    {
      if (latestBasicInfo == null || consoleInfo == null)
        return 0;

      double time = latestBasicInfo.RunningTime;

      // hasn't started yet, or console time reset
      if (time <= 0)
        return 0;

      // With no snapshot, the interval runs from zero, so the whole session counts as one step.
      double elapsedSeconds = time - (cwh?.Time ?? 0);
      double elapsedDistanceM = latestBasicInfo.DistanceMeters - (cwh?.Distance ?? 0);

      // No forward progress in time or distance since the snapshot keeps the previous total.
      if (elapsedSeconds <= 0 || elapsedDistanceM <= 0)
        return cwh?.WattHours ?? 0;

      double userKg = user?.Weight ?? DefaultWeight;

      double mps = elapsedDistanceM / elapsedSeconds;
      // Grade arrives as a percent, so 5 becomes 0.05.
      double grade = latestBasicInfo.Grade / 100.0;
      double watts = CalculateWatts(userKg, mps, grade);

      // Watts times seconds divided by 3600 gives watt-hours, so 271.5 W for 60 s is about 4.5 Wh.
      double stepWattHours = ((watts * elapsedSeconds) / 3600.0);

      return stepWattHours + (cwh?.WattHours ?? 0);
    }

    /// <summary>
    /// Neither argument is null-checked here. Only treadmills and aerobic machines with no positive
    /// average watts get an estimate.
    /// </summary>
    public static bool ShouldCalculateWatts(IConsoleBasicInfo latestBasicInfo, IConsoleInfo consoleInfo)
    {
      // if we have a valid watts return false
      if (latestBasicInfo.AvgWatts > 0)
        return false;

      switch (consoleInfo.MachineType)
      {
        case ConsoleType.Aerobic:
        case ConsoleType.Treadmill:
          return true;
      }

      return false;
    }
  }
}
