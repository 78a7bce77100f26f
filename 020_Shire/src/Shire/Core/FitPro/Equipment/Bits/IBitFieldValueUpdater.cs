/*
 * Sets one field from an untyped object and reports success as a bool.
 */
using Pelrenia.FitPro1.Bits;
namespace Shire.Core.FitPro.Equipment.Bits
{
    public interface IBitFieldValueUpdater
    {
        bool SetValue(BitField bitField, object value);
    }
}
