/*
 * Backs a dialog for joining a Wi‑Fi network, either one picked from a list or one typed in by
 * hand. The constructor builds the uppercase security names, and Init fills the editable fields
 * from a WifiNetworkInfo. The computed properties read those fields to decide what to show and
 * whether joining is allowed. Joining turns the fields back into a WifiNetworkInfo, passes it to
 * the Wi‑Fi service and closes the dialog. A cancellation token shared with DoClose lets a close
 * made during the connect skip the error path.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Resources;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Input;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;
using System.Threading;
using Shire.Core.Wifi;
using Shire.Core.PropertyDependency.Attributes;
using MoreLinq;

namespace Wolf.Core.ViewModels.Settings.Wifi
{
	public class SettingsOtherWifiDialogViewModel : BaseViewModel
	{
        /// <summary>
        /// Replaced on each join; DoClose cancels it, so a join still awaiting the service ends
        /// without reporting an error.
        /// </summary>
        private CancellationTokenSource connectWifiCancellation;

        public bool IsHidden { get; private set;  }
        public string InitialSecurity { get; private set; }
        /// <summary>
        /// Uppercased security names shown to the user; GetSecurityType(string) turns a name back
        /// into the enum without regard to case.
        /// </summary>
        public List<string> SecurityTypes { get; private set; }

        /// <summary>
        /// Set while a join is in progress; ReadyToJoin is false while it is true, which blocks a
        /// second join.
        /// </summary>
        public readonly INC<bool> IsConnecting = new NC<bool>();
        public readonly INC<bool> PasswordIsHidden = new NC<bool>(true);

        public readonly INC<string> Ssid = new NC<string>();
        public readonly INC<string> Identity = new NC<string>();
        public readonly INC<string> Password = new NC<string>();
        public readonly INC<string> Security = new NC<string>();
        public readonly INC<string> ErrorMsg = new NC<string>();

        [DependsOn(nameof(Security))]
        public bool NeedsPassword
        {
            get
            {
                return !IsSecurityType(this.Security.Value, WifiNetworkInfo.SecurityType.None);
            }
        }

        [DependsOn(nameof(Security))]
        public bool IsWpaEnt
        {
            get
            {
                return IsSecurityType(this.Security.Value, WifiNetworkInfo.SecurityType.WpaEnt);
            }
        }

        /// <summary>
        /// Checks run in order: a join in progress or an empty SSID blocks, None needs nothing
        /// more, WpaEnt needs both password and identity, and every other type needs a password.
        /// For example, SSID "Home" with WPAENT, a password and an empty identity gives false.
        /// </summary>
        [DependsOn(nameof(Ssid), nameof(Security), nameof(Password), nameof(Identity),nameof(IsConnecting))]
        public bool ReadyToJoin
        {
            get
            {
                if(this.IsConnecting.Value)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(Ssid.Value))
                {
                    return false;
                }

                if (IsSecurityType(Security.Value, WifiNetworkInfo.SecurityType.None))
                {
                    return true;
                }

                if (IsSecurityType(Security.Value, WifiNetworkInfo.SecurityType.WpaEnt) && !string.IsNullOrEmpty(Password.Value) && !string.IsNullOrEmpty(Identity.Value))
                {
                    return true;
                }

                if (IsSecurityType(Security.Value, WifiNetworkInfo.SecurityType.WpaEnt))
                {
                    if (string.IsNullOrEmpty(Password.Value) || string.IsNullOrEmpty(Identity.Value))
                    {
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(Password.Value))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Each read creates a new command wrapping DoJoinClickAsync.
        /// </summary>
        public IMvxAsyncCommand JoinClick
        {
            get
            {
                return new MvxAsyncCommand(DoJoinClickAsync);
            }
        }

        public ICommand TogglePasswordVisibility
        {
            get
            {
                return new MvxCommand(DoTogglePasswordVisibility);
            }
        }

		public SettingsOtherWifiDialogViewModel(ILocalSettings localSettings) : base(localSettings)
		{
            // Filled once per instance from the enum names in declaration order, skipping
            // Unsupported and uppercasing each name.
            SecurityTypes = new List<String>();
            (from x in Enum.GetNames(typeof(WifiNetworkInfo.SecurityType))
             where x != WifiNetworkInfo.SecurityType.Unsupported.ToString()
             select x).ForEach(x => SecurityTypes.Add(x.ToUpper()));
		}

        public void Init(WifiNetworkInfo network)
		{
            this.Ssid.Value = network.Ssid;
            this.IsHidden = network.IsHidden;

            // (int)network.Security is used directly as a list position, so it must be less than
            // SecurityTypes.Count, and Unsupported has no entry in the list.
            this.InitialSecurity = SecurityTypes[(int)network.Security];
            // InitialSecurity keeps the starting choice, while Security follows the user's edits.
            this.Security.Value = InitialSecurity;

            this.Password.Value = network.Password;
            this.Identity.Value = network.EnterpiseIdentity;
		}

        /// <summary>
        /// Parses without regard to case, so "WPAENT" gives WpaEnt; a name that matches no member
        /// throws ArgumentException.
        /// </summary>
        private WifiNetworkInfo.SecurityType GetSecurityType(string security)
        {
            return (WifiNetworkInfo.SecurityType)Enum.Parse(typeof(WifiNetworkInfo.SecurityType), security, true);
        }

        private string GetSecurityType(WifiNetworkInfo.SecurityType security)
        {
            return Enum.GetName(typeof(WifiNetworkInfo.SecurityType), security);
        }

        /// <summary>
        /// Compares without regard to case because the bound value is an uppercased name while
        /// Enum.GetName returns the declared spelling; for example, "WPAENT" against "WpaEnt" is
        /// true. actual must not be null, since Equals is called on it.
        /// </summary>
        private bool IsSecurityType(string actual, WifiNetworkInfo.SecurityType expected)
        {
            return actual.Equals(GetSecurityType(expected), StringComparison.OrdinalIgnoreCase);
        }

        private async Task DoJoinClickAsync()
        {
            IsConnecting.Value = true;

            // Cancels any earlier join's token before replacing it, so only the latest join can
            // still reach its error path.
            connectWifiCancellation?.Cancel();
            connectWifiCancellation = new CancellationTokenSource();
            var cancellationToken = this.connectWifiCancellation.Token;

            var network = new WifiNetworkInfo();
            network.Ssid = Ssid.Value;
            network.IsHidden = IsHidden;
            network.Security = GetSecurityType(Security.Value);

            // The password is copied only for secured types and the identity only for WpaEnt, so
            // values left in fields that don't apply are not sent.
            if (!IsSecurityType(Security.Value, WifiNetworkInfo.SecurityType.None))
            {
                network.Password = Password.Value;
            }

            if (IsSecurityType(Security.Value, WifiNetworkInfo.SecurityType.WpaEnt))
            {
                network.EnterpiseIdentity = Identity.Value;
            }

            var result = await wifiService.ConnectToNetwork(network);
            // On success the dialog closes and IsConnecting is left set.
            if (result == WifiConnectionResults.Success)
            {
                DoClose();
                return;
            }

            // A close during the await cancelled this token; in that case the dialog is already
            // closing and no error is shown.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Any other result shows the generic connect error, allows joining again and closes
            // the dialog.
            ErrorMsg.Value = AppStrings.wifi_connect_error;
            IsConnecting.Value = false;
            DoClose();
        }

        protected override void DoClose()
        {
            // Cancels a pending join first, so a non-success result for it is dropped by the
            // cancellation check in DoJoinClickAsync.
            this.connectWifiCancellation?.Cancel();
            base.DoClose();
        }

        private void DoTogglePasswordVisibility()
        {
            this.PasswordIsHidden.Value = !this.PasswordIsHidden.Value;
        }
    }
}
