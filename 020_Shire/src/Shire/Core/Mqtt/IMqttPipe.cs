/*
 * Abstract base for an MQTT connection; subclasses implement connection state, connect, publish
 * and close. Its shared connect and disconnect handlers only write trace logs, and the message
 * handler does nothing.
 */
using System.Threading.Tasks;

using EventArgs = System.EventArgs;
using Shire.Core.Analytics;
using fenreVio.Logger;

namespace Shire.Core.Mqtt {
    public abstract class IMqttPipe {
        public abstract bool IsConnected { get; }
        public abstract Task InitializeClientAndConnect(MqttClientConfigs configs);
        public abstract Task PutRecord(string topic, string payload);
        public abstract Task Close();

		protected void ConnectedHandlerAsync(object sender, EventArgs e) {
            Log.Trace(LogConstants.Workout, "IMqttPipe: connected");
		}

		protected void DisconnectedHandlerAsync(object sender, EventArgs e) {
            Log.Trace(LogConstants.Workout, "IMqttPipe: disconnected");
		}

		protected void ApplicationMessageHandlerAsync(string topic, byte[] payload) {
		}
    }
}
