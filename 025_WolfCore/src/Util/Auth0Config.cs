namespace Wolf.Core.Util {

    public class Auth0Config {
        public string clientId { get; }
        public string domain { get; }
        public string scope { get; }
        public string audience { get; }
        public string selectedTab { get; }

        /// <summary>
        /// scope, audience and selectedTab default to empty strings; clientId and domain have no
        /// default and are stored as given.
        /// </summary>
        public Auth0Config(string clientId, string domain, string scope = "", string audience = "", string selectedTab = "") {
            this.clientId = clientId;
            this.domain = domain;
            this.scope = scope;
            this.audience = audience;
            this.selectedTab = selectedTab;
        }
    }
}
