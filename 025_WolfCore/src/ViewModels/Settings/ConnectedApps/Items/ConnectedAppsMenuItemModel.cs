/*
 * One row of the connected apps list, wrapping a container and deciding where a tap goes. A
 * connected app opens its permissions screen with disconnecting allowed; an unconnected one opens
 * the connect screen.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ConnectedApps;
using Shire.Core.ShireMvx;
using System.Windows.Input;
using Wolf.Core.ViewModels.Settings.ConnectedApps;

namespace Wolf.Core.ViewModels.Settings.ConnectedApps.Items
{
    public class ConnectedAppsMenuItemModel : ShireBaseViewModel
    {
        /// <summary>
        /// Becomes true in Dispose, which the list view model calls on the items it replaces.
        /// </summary>
        public INC<bool> IsDisposed;

        public bool IsEnabled { get; }

        public ConnectedAppsMenuItemModel(IConnectedAppContainer connectedAppContainer, bool isEnabled = true)
        {
            try
            {
                IsEnabled = isEnabled;
                IsDisposed = new NC<bool>(false);

                ConnectedAppContainer = connectedAppContainer;

                // Disabled items keep ConnectedAppTapped null, so selecting them through the list
                // command does nothing.
                if (isEnabled)
                {
                    ConnectedAppTapped = new MvxCommand(DoConnectedAppTapped);
                }
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public IConnectedAppContainer ConnectedAppContainer { get; }

        /// <summary>
        /// A disabled item reports not connected even when its container is connected.
        /// </summary>
        public bool IsConnected => ConnectedAppContainer.IsConnected && IsEnabled;

        public string AppTitle => ConnectedAppContainer.DisplayItemName;

        public string ImageRef => ConnectedAppContainer.SmallImageReference;

        public ICommand ConnectedAppTapped { get; }

        void DoConnectedAppTapped()
        {
            if (IsConnected)
            {
                LaunchPermissionsScreen();
                return;
            }

            LaunchConnectToAppScreen();
        }

        void LaunchConnectToAppScreen()
        {
            var navObj = new ConnectToAppNavObject { App = ConnectedAppContainer.App };

            ShowViewModel<ConnectToAppViewModel>(navObj);
        }

        void LaunchPermissionsScreen()
        {
            // IsDisconnectAction is true here, unlike the navigation right after a fresh
            // connection.
            var navObj = new ConnectedAppPermissionsNavObject
            {
                App = ConnectedAppContainer.App,
                IsDisconnectAction = true,
            };

            ShowViewModel<ConnectedAppPermissionsViewModel>(navObj);
        }

        public override void Dispose()
        {
            IsDisposed.Value = true;
            base.Dispose();
            UnregisterChangeHandlers();
        }
    }
}
