/*
 * Exposes the minimum grade as a read-only double value, read and observed through
 * ReadOnlyValueFacade<double>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MinGrade)]
    public class MinGradeFacade : ReadOnlyValueFacade<double>, IMinGradeFacade
    {
        public override FitnessValue Type => FitnessValue.MinGrade;

        public override double Convert(object raw)
        {
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MinGrade");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveMinGradeChanges() => ObserveChanges();

        public double GetMostRecentMinGrade() => GetMostRecentValue();

        public async Task<double> GetMinGradeAsync() => await GetValueAsync();
        
        public MinGradeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
