using System.Collections.Generic;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Shire.Core.ConnectedApps.Services;
using Shire.Core.Services;

namespace Shire.Core.ConnectedApps
{
	/// <summary>
	/// One linked third-party app, with its services, display assets and granted permissions.
	/// </summary>
	public interface IConnectedAppContainer
	{
		ConnectedApp App { get; set; }

		string DisplayName { get; set; }

		string DisplayItemName { get; set; }

		IConnectedAppAuthorizationService AuthorizationService { get; set; }

		IConnectedAppPermissionsService PermissionsService { get; set; }

		IConnectedAppWorkoutsService WorkoutsService { get; set; }

		FeatureFlags FeatureFlag { get; set; }

		string LargeImageReference { get; set; }

		string SmallImageReference { get; set; }

		string Wordmark { get; set; }

		Dictionary<ConnectedAppPermission, bool> Permissions { get; set; }

		string PermissionDescriptionText { get; set; }

		string AuthorizationDescriptionText { get; }

		/// <summary>
		/// Set while a permission change is being sent; WhenIsUpdatingPermissionsChanged tells each change.
		/// </summary>
		bool IsUpdatingPermissions { get; set; }

		System.IObservable<bool> WhenIsUpdatingPermissionsChanged { get; }

		bool IsIosActivity { get; set; }

		bool IsAndroidActivity { get; set; }

		bool IsConnected { get; set; }

		/// <summary>
		/// Takes the user's integration for this app from the API; null means not connected.
		/// </summary>
		void Update(UserIntegrationResponse response);

		/// <summary>
		/// Only key presence is checked, so a Send or Receive entry mapped to false still counts; a
		/// null dictionary gives false.
		/// </summary>
		public bool IsTwoWaySynced => Permissions?.ContainsKey(ConnectedAppPermission.Send) == true &&
									  Permissions?.ContainsKey(ConnectedAppPermission.Receive) == true;
	}
}
