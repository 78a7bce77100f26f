using System;

namespace Shire.Core.Extensions
{
    /// <summary>
    /// Maps incline (grade as a fraction, 0.05 = 5 %) onto a console's resistance range and back, for
    /// machines that can set only one of the two.
    /// </summary>
    public static class InclineResistanceUtil
    {
        /// <summary>
        /// The span of grades (as fractions) spread over the whole resistance range: flat is the
        /// lowest resistance, 15 % the highest.
        /// </summary>
        public const double MinGrade = 0.0;
        public const double MaxGrade = 0.15;

        public static double InclineToResistance(double grade, double minResistance, double maxResistance, bool round = true)
        {
            var fraction = Math.Max(0.0, Math.Min(1.0, (grade - MinGrade) / (MaxGrade - MinGrade)));
            var resistance = minResistance + fraction * (maxResistance - minResistance);
            return round ? Math.Round(resistance) : resistance;
        }

        /// <summary>
        /// The inverse of InclineToResistance over the same span, held within the caller's limits (the estimator's
        /// are unbounded: double.MinValue, double.MaxValue).
        /// </summary>
        public static double ResistanceToIncline(double resistance, double maxResistance, double minGrade, double maxGrade)
        {
            var fraction = maxResistance > 0 ? Math.Max(0.0, Math.Min(1.0, resistance / maxResistance)) : 0.0;
            return Math.Min(Math.Max(MinGrade + fraction * (MaxGrade - MinGrade), minGrade), maxGrade);
        }
    }
}
