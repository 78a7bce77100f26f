/*
 * Presents the grade as a readable and writable double built from any numeric raw value; the named
 * members forward to ReadWriteValueFacade, and the asynchronous setter also writes a trace entry
 * before the write.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;
using fenreVio.Logger;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Grade)]
    public class GradeFacade : ReadWriteValueFacade<double>, IGradeFacade
    {
        public override FitnessValue Type => FitnessValue.Grade;

        public override double Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to grade");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveGradeChanges() => ObserveChanges();
        public void SetGrade(double grade) => SetValue(grade);

        /// <summary>
        /// The trace is logged under the "Tests" category with the hash code of the inherited
        /// FitnessConsole, identifying which console instance received the value; only this setter
        /// logs, SetGrade does not.
        /// </summary>
        public async Task<bool> SetGradeAsync(double grade)
        {
            Log.Trace(
                "Tests",
                $"Setting grade to {grade} for console {FitnessConsole.GetHashCode()}");

            return await SetValueAsync(grade);
        }
        
        public double GetMostRecentGrade() => GetMostRecentValue();
        public async Task<double> GetGradeAsync() => await GetValueAsync();

        public GradeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
