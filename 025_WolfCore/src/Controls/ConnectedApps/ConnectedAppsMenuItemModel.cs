/*
 * Presents one connected app as a menu entry, taking its title and image from the container.
 * Tapping opens the permissions screen, marked as a disconnect action, when the app is connected,
 * or the connect screen otherwise. Free users get no tap command, and IsConnected is false for
 * them.
 */
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Core.ViewModels;
using Shire.Core.ConnectedApps;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Settings.ConnectedApps;
using System.IO;

namespace Wolf.Core.Controls.ConnectedApps
{
    public class ConnectedAppsMenuItemModel : ShireBaseViewModel
    {
        public ConnectedAppsMenuItemModel(IConnectedAppContainer connectedAppContainer, bool isFreeUser = false)
        {
            IsFreeUser = isFreeUser;
            ConnectedAppContainer = connectedAppContainer;

            // ConnectedAppTapped stays null for free users.
            if (!isFreeUser)
            {
                ConnectedAppTapped = new MvxCommand(DoConnectedAppTapped);
            }
        }

        public IConnectedAppContainer ConnectedAppContainer { get; }

        /// <summary>
        /// IsFreeUser overrides the container, so a connected app still reads false for a free
        /// user; the value is computed on each read, not stored.
        /// </summary>
        public bool IsConnected => ConnectedAppContainer.IsConnected && !IsFreeUser;

        public bool IsFreeUser { get; }

        [DependsOn(nameof(ConnectedAppContainer), Path = nameof(ConnectedAppContainer.DisplayItemName))]
        public string AppTitle => ConnectedAppContainer.DisplayItemName;

        [DependsOn(nameof(ConnectedAppContainer), Path = nameof(ConnectedAppContainer.SmallImageReference))]
        public string ImageRef => ConnectedAppContainer.SmallImageReference;

        public System.Windows.Input.ICommand ConnectedAppTapped { get; }

        private void DoConnectedAppTapped()
        {
            if (IsConnected)
            {
                LaunchPermissionsScreen();
            }
            else
            {
                LaunchConnectToAppScreen();
            }
        }

        private void LaunchConnectToAppScreen()
        {
            ConnectToAppNavObject navParams = new ConnectToAppNavObject
            {
                App = ConnectedAppContainer.App
            };

            ShowViewModel<ConnectToAppViewModel>(navParams);
        }

        private void LaunchPermissionsScreen()
        {
            // Both screens get the same App from the container; only this one sets
            // IsDisconnectAction.
            ConnectedAppPermissionsNavObject navParams = new ConnectedAppPermissionsNavObject
            {
                App            = ConnectedAppContainer.App,
                IsDisconnectAction = true
            };

            ShowViewModel<ConnectedAppPermissionsViewModel>(navParams);
        }
    }
}
