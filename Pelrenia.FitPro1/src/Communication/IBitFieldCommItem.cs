/*
 * One queued read or write of a single field. The console completes its Tcs once the exchange that
 * carried it succeeds or fails.
 */
using Pelrenia.FitPro1.Bits;
using System.Threading.Tasks;

namespace Pelrenia.FitPro1.Communication
{
    internal interface IBitFieldCommItem : ICommItem
    {
        BitField BitField { get; }
        object RequestData { get; }
        bool IsWrite { get; }
        TaskCompletionSource<object> Tcs { get; }
        void Recycle();
    }
}
