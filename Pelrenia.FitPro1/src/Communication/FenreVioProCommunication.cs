using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core.Connection;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.FitPro1.Communication
{
    /// <summary>
    /// One exchange with a console: the request split into groups, the replies gathered for them,
    /// and the task that completes when the exchange is done or has failed.
    /// </summary>
    public interface FenreVioProCommunication : IMarkdown
    {
        TimeSpan Duration { get; set; }
        int ShouldRetryCount { get; set; }
        TimeSpan Timeout { get; set; }
        TimeSpan AdditionalDelay { get; set; }
        TimeSpan ReadDelay { get; set; }
        List<FitProCommunicationGroup> Groups { get; set; }
        TaskCompletionSource<FenreVioProCommunication> TCS { get; }
        byte[] ResponseBytes { get; }
        byte[] ResponseBytesClean { get; }
        byte[] FormattedBytes { get; }
        ConnectionType Format { get; set; }

        void CreateRequest();
        void ReceiveComplete();
        void ReceiveFailed();
        byte GetByteAtIndex(int index);
        int GetIntAtIndex(int index, int length);
        int GetSignedIntAtIndex(int index, int length);
    }
}
