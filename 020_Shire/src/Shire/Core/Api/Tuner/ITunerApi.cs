/*
 * Refit interface for a tuner: read the channel, or step it up or down with bodiless POSTs.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace Shire.Core.Api.Tuner
{
	public interface ITunerApi
	{
		[Get("/channel")]
		Task<ChannelResponse> Channel();

		[Post("/up")]
		Task<Response> Up();

		[Post("/down")]
		Task<Response> Down();
	}
}
