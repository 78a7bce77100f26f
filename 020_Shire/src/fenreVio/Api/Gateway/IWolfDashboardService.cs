/*
 * Declares the Refit client that fetches the combined dashboard as raw text.
 */
using Refit;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway
{
	/// <summary>
	/// On the interface, this header applies to every method it declares.
	/// </summary>
	[Headers("User-Agent: Shire")]
	public interface IWolfDashboardService : IGenericFenreVioGatewayApi
	{
		/// <summary>
		/// locale goes out as the "language" header. equipmentType, platform, userType ("free" by
		/// default) and date (empty by default) go out as query values.
		/// </summary>
		[Get("/wolf-dashboard-service/v1/combined/{softwareNumber}")]
		[Headers("Authorization: Both")]
		Task<string> GetWolfDashboard(int softwareNumber, [Header("language")] string locale, string equipmentType, string platform, string userType = "free", string date = "");
	}
}
