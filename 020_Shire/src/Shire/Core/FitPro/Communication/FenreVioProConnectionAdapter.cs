/*
 * Wraps a FenreVioPro connection: Fetch takes one communication and asynchronously returns
 * another, and WhenCommsFailed reports comms failure as a bool stream.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.Communication
{
    public interface FenreVioProConnectionAdapter : IDisposable
    {
        IObservable<bool> WhenCommsFailed { get; }

        FenreVioProConnection Connection { get; }

        Task<FenreVioProCommunication> Fetch(FenreVioProCommunication comm);
    }
}
