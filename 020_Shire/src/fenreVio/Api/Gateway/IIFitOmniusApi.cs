/*
 * Declares the Refit client that deletes or reads competition logs by id.
 */
using fenreVio.Api.DataObjects;
using Refit;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway
{
	public interface IIFitOmniusApi : IGenericFenreVioGatewayApi
	{
		[Delete("/omnius/activity/{id}")]
		[Headers("Authorization: Bearer")]
		Task DeleteCompetitionLog(string id);
		
		/// <summary>
		/// fields goes out as a query value beside the id in the path.
		/// </summary>
		[Get("/omnius/report/{id}")]
		[Headers("Authorization: Bearer")]
		Task<CompetitionActivity> GetCompetitionLog(string id, string fields);
	}
}
