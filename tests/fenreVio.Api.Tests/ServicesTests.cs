/*
 * Checks three outside-service clients against routes of the in-process server: a helpdesk
 * request, a video's sources and a country lookup. Each client is built from the fixture's URL
 * plus its own path prefix, so every call stays on the local server.
 */
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Brightcove;
using fenreVio.Api.MaxMind;
using fenreVio.Api.Zendesk;
using fenreVio.Api.Zendesk.DataObjects;
using Xunit;

namespace fenreVio.Api.Tests
{
    /// <summary>The helpdesk ticket, a video's sources and the country, each through its part's client.</summary>
    public class ServicesTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public ServicesTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task Feedback_ticket_video_sources_and_country()
        {
            var ticket = await Request.Create("runner", "Rita Runner", "runner@example.com", "treadmill", "Belt slips",
                "The belt slips at 10 km/h.", new ZendeskApiService(server.Url + "zendesk"));
            // The created request gets a positive id, and its URL is the client's base path
            // followed by the v2 requests route and that id.
            Assert.True(ticket.request.id > 0);
            Assert.EndsWith($"/zendesk/api/v2/requests/{ticket.request.id}.json", ticket.request.url);

            var video = new BrightcoveApiService(new InMemoryBlobCache(), "bc-client", "bc-secret", "bc-account",
                server.Url + "brightcove/cms", server.Url + "brightcove/oauth/v3/access_token");
            // As the download cache picks it: the largest https MP4 of the video's sources.
            var sources = await VideoSource.FetchSourcesForVideo(video, "vid-100");
            // The sources are ordered from lowest to highest quality, so Last is the best one,
            // which is 1280 wide.
            Assert.Equal(1280, VideoSource.GetLowestToHighestQualitySources(sources).Last().Width);

            // The account id and license key go into the client, and the response's country comes
            // back with ISO code US.
            var country = await new MaxMindApiService(server.Url + "maxmind/geoip/v2.1", "4711", "lk-test-key").Service.GetCountryResponse();
            Assert.Equal("US", country.Country.IsoCode);
        }
    }
}
