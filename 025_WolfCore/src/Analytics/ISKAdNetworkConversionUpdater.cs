/*
 * Contract for sending a conversion event, identified by name, through SKAdNetwork.
 */
using Wolf.Core.Services;

namespace Wolf.Core.Analytics
{
	public interface ISKAdNetworkConversionUpdater
	{
		void SendConversionEvent(string eventName);
	}
}
