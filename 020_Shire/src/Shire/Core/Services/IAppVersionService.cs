/*
 * Version info for the main app, plus supplemental entries keyed by string.
 */
using System.Collections.Generic;

using fenreVio.Api.DataObjects;

namespace Shire.Core.Services
{
    public interface IAppVersionService
    {
        VersionInfo MainAppVersionInfo { get; }
        Dictionary<string, VersionInfo> SupplementalVersionInfo { get; }
	}
}
