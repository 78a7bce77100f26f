/*
 * Exposes pulse as a readable and writable Pulse object. The console may report either a full
 * Pulse or a bare number, and Convert normalises both to a Pulse.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.Pulse)]
    public class PulseFacade : ReadWriteValueFacade<Pulse>, IPulseFacade
    {
        public PulseFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }

        public override FitnessValue Type => FitnessValue.Pulse;

        public override Pulse Convert(object raw)
        {
            // A bare number is wrapped, so 72 becomes new Pulse(72, 72, 1, Pulse.Source.Hand) and
            // then passes the type check below.
            if (raw.IsNumber())
            {
                var pulse = System.Convert.ToInt32(raw);
                raw = new Pulse(pulse, pulse, 1, Pulse.Source.Hand);
            }

            // Anything that is still not a Pulse, such as a string, throws.
            if (!(raw is Pulse pulse2)) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to Pulse");
            return pulse2;
        }

        public IObservable<FitnessValueChange<Pulse>> ObservePulseChanges() => ObserveChanges();

        public void SetPulse(Pulse pulse) => SetValue(pulse);

        public async Task<bool> SetPulseAsync(Pulse pulse) => await SetValueAsync(pulse);

        public Pulse GetMostRecentPulse() => GetMostRecentValue();

        public async Task<Pulse> GetPulseAsync() => await GetValueAsync();
    }
}
