/*
 * A user's integration from the API; its sync settings pass through SyncSettingsConverter to
 * become one-way or two-way.
 */
using Newtonsoft.Json;
using Shire.Core.ConnectedApps.Api.DataObjects.Converters;

namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class UserIntegrationResponse
	{
		[JsonConverter(typeof(SyncSettingsConverter))]
		public ISyncSettings SyncSettings { get; set; }

		public string IntegrationType { get; set; }

		public bool IsActive { get; set; }
	}
}
