/*
 * Describes one metric change as an old and a new value. The metric can be given as a MetricType
 * or by name. Names are resolved with Enum.Parse, which is case-sensitive and throws
 * ArgumentException for an unknown name. Because several names share one value, parsing "Speed" or
 * "MphLast" yields the same member as "Kph".
 */
namespace Shire.Core.FitPro.Console
{
  public class MetricChange
  {
    public MetricType Metric { get; set; }
    public double Old { get; set; }
    public double Current { get; set; }

    /// <summary>
    /// A numeric string also parses: "8" gives Watts. After parsing, the call chains to the typed
    /// constructor.
    /// </summary>
    public MetricChange(string property, double old, double current) : this((MetricType)Shire.Core.FitPro.Console.MetricChange.MetricType.Parse(typeof (MetricChange.MetricType), property), old, current)
    {
    }

    public MetricChange(MetricType type, double old, double current)
    {
      Metric = type;
      Old = old;
      Current = current;
    }

    public enum MetricType
    {
      Kph = 0,
      ActualKph = 1,
      Grade = 2,
      AvgGrade = 3,
      DistanceMeters = 4,
      TimeSeconds = 5,
      Calories = 6,
      LapTimeSeconds = 7,
      Watts = 8,
      AvgWatts = 9,
      MaxWatts = 10,
      Gear = 11,
      Resistance = 12,
      AvgRpm = 13,
      MaxRpm = 14,
      Rpm = 15,
      VerticalMetersGain = 16,
      VerticalMetersNet = 17,
      CurrentPulse = 18,
      AvgPulse = 19,
      MaxPulse = 20,
      Volume = 21,
      PausedSeconds = 22,
      RunningTime = 23,
      ActivationLock = 24,
      Strokes = 25,
      StrokesPerMin = 26,
      FiveHundredSplit = 27,
      FiveHundredSplitDecimal = 28,
      AvgFiveHundredSplit = 29,
      Cadence = 30,
      DistanceMoment = 31,
      HeartRate = 32,
      TimeMoment = 33,
      // Other versions' names of the values the console reports are the same members.
      Distance = DistanceMeters,
      Time = TimeSeconds,
      Speed = Kph,
      SystemVolume = 37,
      CurrentWattsImportant = Watts,
      TotalTime = TimeSeconds,
      /// <summary>
      /// None is an ordinary member with its own value; it is not the enum's default of 0, which is
      /// Kph.
      /// </summary>
      None = 40,
      VirtualCourseAt = 41,
      Wkcal = 42,
      Cal = Calories,
      First500MAvgPace = 44,
      VirtualCompeteTime = 45,
      GearIndex = 46,
      PulseHand = 47,
      grade = Grade,
      hr = CurrentPulse,
      MphLast = Kph,
      Incline = Grade,
      avg_pulse = AvgPulse,
      avg_grade = AvgGrade,
      CurrentRpm = Rpm,
      ElapsedTime = TimeSeconds,
      StrokeCount = Strokes,
      StrokePerMin = StrokesPerMin
    }
  }
}
