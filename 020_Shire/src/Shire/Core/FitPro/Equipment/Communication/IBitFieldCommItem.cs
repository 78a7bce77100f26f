/*
 * A queue item that reads or writes one BitField; callers await its completion source.
 */
using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment.Bits;

namespace Shire.Core.FitPro.Equipment.Communication
{
    public interface IBitFieldCommItem : ICommItem
    {
        BitField BitField { get; }
        object RequestData { get; }
        bool IsWrite { get; }
        TaskCompletionSource<object> Tcs { get; }
    }
}
