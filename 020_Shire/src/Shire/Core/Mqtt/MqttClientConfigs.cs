namespace Shire.Core.Mqtt
{
    using System.Collections.Generic;

    /// <summary>
    /// The mqtt client configs.
    /// </summary>
    public class MqttClientConfigs
    {
        /// <summary>
        /// The topic.
        /// </summary>
        public string Topic;

        /// <summary>
        /// The client id.
        /// </summary>
        public string ClientId;

        /// <summary>
        /// The web socket server.
        /// </summary>
        public string WebSocketServer;

        /// <summary>
        /// The custom headers.
        /// </summary>
        public IDictionary<string, string> CustomHeaders;
    }
}
