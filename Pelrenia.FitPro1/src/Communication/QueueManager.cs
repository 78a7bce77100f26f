/*
 * Defines the queue's item contract and the raw-bytes sender. The console implements SendBytes by
 * sending through its adapter and returning the reply only when one is expected, using zero delays
 * when none are given.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core;
using Pelrenia.Core.Communication;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Bits.Converters;
using Pelrenia.FitPro1.Commands;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Pelrenia.FitPro1.Communication
{
    public interface ICommItem
    {
        byte[] GetRequestBytes();
        void SetResponseBytes(byte[] bytes);
        bool IsCmd { get; }
    }

    public interface IQueueManagerAdapter
    {
        Task<byte[]> SendBytes(byte[] bytes, bool expectResponse, CommunicationDelayAndTimeout? delayAndTimeout);
    }
}
