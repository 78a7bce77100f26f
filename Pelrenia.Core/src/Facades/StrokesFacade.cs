/*
 * Exposes the stroke count as a read-only int value. The base class handles locking and console
 * access, and Convert handles the type mapping.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Strokes)]
    public class StrokesFacade : ReadOnlyValueFacade<int>, IStrokesFacade
    {
        public override FitnessValue Type => FitnessValue.Strokes;

        public override int Convert(object raw)
        {
            // Non-numeric input throws; numbers are rounded to int by Convert.ToInt32.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to Strokes");

            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveStrokesChanges() => ObserveChanges();

        public int GetMostRecentStrokes() => GetMostRecentValue();

        public async Task<int> GetStrokesAsync() => await GetValueAsync();
        
        public StrokesFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
