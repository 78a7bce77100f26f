/*
 * Discards a metric change when its field is one of the configured fields and its value is greater
 * than MaxValue.
 */
using System.Collections.Generic;
using System.Linq;
using Shire.Core.FitPro.Equipment.Bits;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.BitFields.Filters
{
    public class MaxValueBitFieldFilter : IBitFieldFilter
    {
        public IEnumerable<BitField> BitFields { get; private set; }
        public double MaxValue { get; private set; }

        public MaxValueBitFieldFilter(IEnumerable<BitField> bitFields, double maxValue)
        {
            BitFields = bitFields;
            MaxValue = maxValue;
        }

        /// <summary>
        /// Single-field form of the constructor above.
        /// </summary>
        public MaxValueBitFieldFilter(BitField bitField, double maxValue)
            : this(new List<BitField>{ bitField }, maxValue)
        {
        }

        public virtual bool ShouldDiscard(BitField bit, double newValue, IBitFieldValues bits)
        {
            // A value equal to MaxValue is kept, and a null field set discards nothing.
            return BitFields?.Contains(bit) == true && newValue > MaxValue;
        }
    }
}
