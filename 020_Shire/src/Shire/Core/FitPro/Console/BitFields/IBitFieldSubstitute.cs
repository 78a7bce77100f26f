using System;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Source.Util;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.BitFields
{
    public interface IBitFieldSubstitute
    {
        /// <summary>
        /// Returns whether the substitute class can work with the input metric
        /// </summary>
        bool CanSubstitute(BitField bit, double newValue, IBitFieldValues bits);

        /// <summary>
        /// The metric and bit field that take the place of the input.
        /// </summary>
        MetricType GetSubstituteMetricType();

        BitField GetSubstituteBitField();

        /// <summary>
        /// Call this only when CanSubstitute returned true for the same arguments.
        /// </summary>
        double Substitute(BitField bit, double newValue, IBitFieldValues bits);
    }
}
