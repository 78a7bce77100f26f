/*
 * One switchable permission row for a connected app. The constructor builds a localized
 * description from the app name and the permission, and stores the starting enabled state.
 * TogglePermission flips that state.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ConnectedApps;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.Settings.ConnectedApps.Items
{
    public partial class ConnectedAppPermissionItemModel : ShireBaseViewModel
    {
        /// <summary>
        /// Observable state for the view; only the constructor and TogglePermission set it.
        /// </summary>
        public readonly INC<bool> IsEnabled = new NC<bool>();
        readonly ConnectedApp app;

        public readonly ConnectedAppPermission Permission;
        public readonly string Description;

        public readonly IMvxCommand TogglePermission;

        public ConnectedAppPermissionItemModel(string connectedAppName, ConnectedAppPermission permission, bool isEnabled, ConnectedApp app)
        {
            try
            {
                Permission = permission;
                this.app = app;

                Description = GetDescription(connectedAppName);
                this.IsEnabled.Value = isEnabled;

                TogglePermission = new MvxCommand(DoTogglePermission);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// What the permission lets the app do, with the app's name in it.
        /// </summary>
        string GetDescription(string connectedAppName)
        {
            // Any permission other than Send gets the receive text.
            var template = Permission == ConnectedAppPermission.Send
                ? AppStrings.settings_connected_apps_permission_send
                : AppStrings.settings_connected_apps_permission_receive;
            // The connected app's name fills the template's placeholder.
            return string.Format(template, connectedAppName);
        }

        void DoTogglePermission()
        {
            IsEnabled.Value = !IsEnabled.Value;
        }
    }
}
