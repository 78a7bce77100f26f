using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;

namespace Shire.Core.FitPro.Communication
{
	/// <summary>
	/// Adapts the shared FitPro flow to a USB console. Requests are tagged with the USB format,
	/// each group's original bytes are sent whole with a read delay, and every received value
	/// completes the current group immediately. The loss limit is five, with a two-second decay
	/// interval. Once OnFatality runs, failure is reported through whenCommsFailed and later losses
	/// are ignored.
	/// </summary>
	public class FitProUsbConsoleCommunicationAdapter : FitProCommunicationAdapter
	{
		private bool fatalityTriggered;

		protected override int maxItemLostBeforeFatality
		{
			get { return 5; }
		}

		protected override TimeSpan rateOfItemLostDecay
		{
			get { return TimeSpan.FromSeconds(2); }
		}

		public FitProUsbConsoleCommunicationAdapter(FenreVioProConnection connection)
			: base(connection) { }

		public override Task<FenreVioProCommunication> Fetch(FenreVioProCommunication comm)
		{
			comm.Format = FitProCommunication.FormatType.Usb;
			return base.Fetch(comm);
		}

		protected override IDisposable CreateDataChangedSubscriber()
		{
			// The timeout is taken from the item that is current when the subscription is created.
			return Connection
				.WhenValueUpdated
				.Timeout(CurrentQueueItem.Timeout)
				.SubscribeAsync(DataReceived, DataResponseError);
		}

		protected override async Task SendBytes(FitProCommunicationGroup commGroup, TimeSpan delay)
		{
			// Sends OriginalBytes rather than the split RequestBytes.
			await Connection.SendBytesWithReadDelay(commGroup.OriginalBytes, delay);
		}

		protected override async Task DataReceived(byte[] bytes)
		{
			await base.DataReceived(bytes);
			await CommGroupResponseComplete();
		}

		protected override void IncrementItemsRecentlyLost()
		{
			// The flag is set by OnFatality, so any loss after that point does nothing.
			if (fatalityTriggered)
				return;
				
			base.IncrementItemsRecentlyLost();

			// If the base call led to OnFatality, the decay timer is disposed and nulled so that
			// it stops running.
			if(fatalityTriggered)
			{
				if(decayTimer != null)
				{
					decayTimer.Dispose();
					decayTimer = null;
				}
			}
		}

		protected override void OnFatality()
		{
			fatalityTriggered = true;
			whenCommsFailed.OnNext(true);
			SubmitFatality(true);
		}
	}
}
