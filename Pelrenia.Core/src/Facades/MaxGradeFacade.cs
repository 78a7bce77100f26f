/*
 * Presents the maximum grade as a read-only double; Convert widens any numeric raw value to
 * double, and the named members forward to ReadOnlyValueFacade's observe and read operations.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxGrade)]
    public class MaxGradeFacade : ReadOnlyValueFacade<double>, IMaxGradeFacade
    {
        public override FitnessValue Type => FitnessValue.MaxGrade;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MaxGrade");

            // Unlike the int facades nothing is rounded here: an integer 15 becomes 15.0 and a
            // fractional value keeps its fraction.
            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveMaxGradeChanges() => ObserveChanges();
        public double GetMostRecentMaxGrade() => GetMostRecentValue();
        public async Task<double> GetMaxGradeAsync() => await GetValueAsync();

        public MaxGradeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
