/*
 * One-way sync settings; the converter picks this class when JSON has fromThirdParty but no
 * toThirdParty.
 */
namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class OneWaySyncSettings : ISyncSettings
	{
		public bool FromThirdParty { get; set; }
	}
}
