/*
 * Gives the container a display item name that falls back to DisplayName while no explicit value
 * has been set.
 */
using Shire.Core.ConnectedApps;

namespace Wolf.Core.ConnectedApps
{
    public partial class ConnectedAppContainer : IConnectedAppContainer
    {
        public string DisplayItemName
        {
            get { return _displayItemName ?? DisplayName; }
            set { _displayItemName = value; }
        }

        public ConnectedAppContainer()
        {
        }
    }
}
