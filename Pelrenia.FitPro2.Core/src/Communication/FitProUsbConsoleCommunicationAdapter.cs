/*
 * Runs FitPro2 request and reply traffic over a USB connection. Every received packet is logged
 * and decoded. An event that carries a value is written into the console's basic info, and then
 * the decoded reply is published on WhenResponse. Send starts listening on that stream for a
 * matching answer before it writes the request, then waits up to Timeout for it. Sends that get no
 * answer are counted in a row: the fifth one reports a fatality, and the first answer after any
 * loss reports recovery.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Communication.Logging;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Responses;

namespace Pelrenia.FitPro2.Core.Communication
{
    /// <summary>
    /// The FitPro2 console's replies were lost.
    /// </summary>
    public class FitPro2CommunicationLostException : Exception
    {
        public FitPro2CommunicationLostException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Sends FitPro2 requests over the USB connection and decodes what comes back: events go
    /// straight into the console's values, other replies answer the request waiting for them.
    /// </summary>
    internal class FitProUsbConsoleCommunicationAdapter : IDisposable
    {
        private const string Tag = "FitPro2";
        private const int MaxLostBeforeFatality = 5;

        private readonly FitPro2ConsoleBasicInfo basicInfo;
        private readonly IFatalityService fatalityService;
        private readonly FenreVioProBytesLogger bytesLogger;
        private readonly Subject<FenreVioProResponse> whenResponse = new Subject<FenreVioProResponse>();
        private readonly IDisposable receiveSub;
        /// <summary>
        /// Counts consecutive Send calls that got no answer. Only an answered Send resets it;
        /// incoming events do not.
        /// </summary>
        private int lostInARow;

        public RetryingConnection Connection { get; }
        public IObservable<FenreVioProResponse> WhenResponse => whenResponse;
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(1);

        public FitProUsbConsoleCommunicationAdapter(FitPro2ConsoleBasicInfo basicInfo, RetryingConnection connection,
            IFatalityService fatalityService, FenreVioProBytesLogger bytesLogger)
        {
            this.basicInfo = basicInfo;
            this.fatalityService = fatalityService;
            this.bytesLogger = bytesLogger;
            Connection = connection;
            // The subscription lasts for the adapter's whole life and is disposed in Dispose
            // before the connection.
            receiveSub = connection.WhenValueUpdated.Subscribe(Received);
        }

        internal void Received(byte[] bytes)
        {
            bytesLogger?.LogBytes(bytes, PacketType.Receive);
            FenreVioProResponse response;
            try
            {
                response = ResponseFactory.Create(bytes);
            }
            catch (Exception e)
            {
                // An undecodable packet is logged and dropped, so nothing is published for it, and
                // a Send waiting for an answer times out and returns null.
                Log.Error(Tag, "Undecodable reply " + BitConverter.ToString(bytes), e);
                return;
            }

            if (response is EventResponse ev && ev.Payload.Value != null)
                basicInfo.SetValue(ev.Payload.FeatureId, ev.Payload.FeatureId.ToFitnessValue(), ev.Payload.Value);

            whenResponse.OnNext(response);
        }

        /// <summary>
        /// Sends the request and returns the first reply that answers it; null when none came in time.
        /// </summary>
        public async Task<FenreVioProResponse> Send(byte[] request, Func<FenreVioProResponse, bool> isAnswer)
        {
            // ToTask subscribes at once, so the listener is in place before the request is sent. A
            // timeout becomes a null result rather than an exception.
            var answer = WhenResponse.Where(isAnswer).FirstAsync().Timeout(Timeout)
                .Catch<FenreVioProResponse, TimeoutException>(_ => Observable.Return<FenreVioProResponse>(null))
                .ToTask();

            bytesLogger?.LogBytes(request, PacketType.Send);
            await Connection.SendBytes(request).ConfigureAwait(false);
            var response = await answer.ConfigureAwait(false);

            if (response == null)
            {
                // The report fires only when the count reaches exactly five, so the sixth and
                // later losses report nothing more until an answer resets the count.
                if (++lostInARow == MaxLostBeforeFatality)
                    fatalityService?.ReportFatalEvent(new FitPro2CommunicationLostException($"{MaxLostBeforeFatality} replies lost"),
                        "Lost communication with the console");
            }
            else if (lostInARow > 0)
            {
                lostInARow = 0;
                fatalityService?.RecoverIfNeeded(typeof(FitPro2CommunicationLostException), "Console replies again");
            }

            return response;
        }

        public void Dispose()
        {
            receiveSub.Dispose();
            Connection.Dispose();
        }
    }
}
