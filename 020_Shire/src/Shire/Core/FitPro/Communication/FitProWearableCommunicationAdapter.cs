using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Shire.Core.Util.Extensions;
using Pelrenia.FitPro1.Communication;
using Pelrenia.Core.Util;

namespace Shire.Core.FitPro.Communication
{
	/// <summary>
	/// Wearable variant of the shared adapter. Its loss limit is Int32.MaxValue, and a group
	/// completes only after six response packets have arrived.
	/// </summary>
	public class FitProWearableCommunicationAdapter : FitProCommunicationAdapter
	{
		protected override int maxItemLostBeforeFatality
		{
			get { return Int32.MaxValue; }
		}

		protected override TimeSpan rateOfItemLostDecay
		{
			get { return TimeSpan.FromSeconds(2); }
		}

		public FitProWearableCommunicationAdapter(FenreVioProWearableConnection connection)
			: base(connection, null) { }

		protected override IDisposable CreateDataChangedSubscriber()
		{
			// Take(6) ends the subscription after six updates, which matches the number of packets
			// the completion check waits for.
			return Connection
				.WhenValueUpdated
				.Take(6)
				.Timeout(CurrentQueueItem.Timeout)
				.SubscribeAsync(DataReceived, DataResponseError);
		}

		protected override async Task DataReceived(byte[] bytes)
		{
			await base.DataReceived(bytes);

			if (CurrentQueueItemGroup.ResponsePackets.Count == FitProCommunicationGroup.DefaultReadNumResponsePackets)
			{
				await CommGroupResponseComplete();
			}
		}
	}
}
