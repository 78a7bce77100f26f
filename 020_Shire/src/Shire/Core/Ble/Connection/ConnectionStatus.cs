/*
 * Pairs a connection status value with an optional error message; both can be set only from inside
 * the class.
 */
namespace Shire.Core.Ble.Connection
{
	public class ConnectionStatus
	{
		public ConnectionStatus.StatusType Status { get; private set; }
		public string ErrorMessage { get; private set; }

		public ConnectionStatus (ConnectionStatus.StatusType status)
		{
			this.Status = status;
		}

		public enum StatusType
		{
			Connecting,
			Connected,
			Disconnecting,
			Disconnected,
			Failed,
			ServicesDiscovered
		}
	}
}
