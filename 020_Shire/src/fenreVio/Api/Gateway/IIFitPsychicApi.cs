/*
 * Declares the Refit client that fetches the user's up-next items.
 */
using static fenreVio.Api.DataObjects.Psychic;
using Refit;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway
{
	public interface IIFitPsychicApi : IGenericFenreVioGatewayApi
	{
		/// <summary>
		/// softwareNumber is taken here as a string, and limit defaults to 1.
		/// </summary>
		[Get("/psychic/v1/up-next?limit={limit}&softwareNumber={softwareNumber}")]
		[Headers("Authorization: Bearer")]
		Task<UpNext> GetUpNext(string softwareNumber, int limit = 1);
	}
}
