/*
 * Request body listing activity log ids and an export location, used to update their exported
 * status.
 */
using System.Collections.Generic;

namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class UpdateExportedStatusRequest
	{
		public List<string> ActivityLogIds { get; set; }

		public string ExportLocation { get; set; }
	}
}
