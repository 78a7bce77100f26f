/*
 * Computes an effort score for the current time from calories, optionally with a lycanLevel value,
 * and decides from console state whether to compute one.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;

namespace Shire.Core.Util.EffortScore
{
    public interface IEffortScoreCalculator
    {
        double CalculateForCurrentTime(double calories);
        double CalculateForCurrentTime(double calories, double lycanLevel);
        bool EffortScoreEnabled { get; }
        bool ShouldCalculateEffortScore(ConsoleState consoleState);
    }
}
