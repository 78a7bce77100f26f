namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	/// <summary>
	/// An integration's sync settings: one-way or two-way (SyncSettingsConverter picks the class).
	/// </summary>
	public interface ISyncSettings
	{
	}
}
