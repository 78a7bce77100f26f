/*
 * Holds the outcome of an update check: per-type version pairs plus the manifests behind them for
 * apps, brainboard and firmware. ToString turns it into multi-line text for logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using fenreVio.Api.DataObjects;
using MoreLinq;

namespace Shire.Core.BuiltIn.UpdateCheck
{
	public class UpdateCheckResult
	{
		/// <summary>
		/// Each value is a pair of (current, new) versions. For app and brainboard entries the
		/// first comes from the device; for system entries both come from the firmware manifest.
		/// </summary>
		public SortedDictionary<UpdateType, (string, string)>? AvailableUpdates { get; set; }

		public ConsoleAppsUpdates? Apps { get; set; }

		public BrainboardUpdate? Brainboard { get; set; }

		public AndroidFirmwareUpdate? FirmwareUpdate { get; set; }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("UpdateCheckResult:\n");
			sb.AppendLine("AvailableUpdates: ");
			// A null dictionary is skipped, and each entry goes on its own line.
			AvailableUpdates?.ForEach(delegate(KeyValuePair<UpdateType, (string, string)> x)
			{
				sb.AppendLine($"Key: {x.Key}; Value: {x.Value}");
			});
			if (Apps != null)
			{
				sb.AppendLine($"Apps: {Apps}");
			}
			if (Brainboard != null)
			{
				// The SoftwareNumbers list is joined with commas and left out entirely when it is
				// null.
				string bbString = "Brainboard: Id: " + Brainboard?.Id + "; Name: " + Brainboard?.Name + "; " + $"SoftwareNumber: {Brainboard?.SoftwareNumber};" + ((Brainboard?.SoftwareNumbers != null) ? ("SoftwareNumbers: " + string.Join(",", Brainboard?.SoftwareNumbers)) : string.Empty) + "Url: " + Brainboard?.Url + ", Version: " + Brainboard?.Version;
				sb.AppendLine(bbString);
			}
			if (FirmwareUpdate != null)
			{
				// Prints both the base/new version fields and the Version/UpdateVersion pair that
				// the service uses for the System entry.
				string firmwareString = "FirmwareUpdate: Name: " + FirmwareUpdate?.Name + "; BaseVersion: " + FirmwareUpdate?.BaseVersion + "; NewVersion: " + FirmwareUpdate?.NewVersion + "; Version: " + FirmwareUpdate?.Version + ", Url: " + FirmwareUpdate?.Url + ", UpdateVersion: " + FirmwareUpdate?.UpdateVersion;
				sb.AppendLine(firmwareString);
			}
			return sb.ToString();
		}
	}
}
