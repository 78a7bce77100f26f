/*
 * Two-way sync settings; the converter picks this class whenever toThirdParty is present.
 */
namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class TwoWaySyncSettings : ISyncSettings
	{
		public bool FromThirdParty { get; set; }

		public bool ToThirdParty { get; set; }
	}
}
