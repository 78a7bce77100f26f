using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using Refit;

namespace fenreVio.Api
{
    /// <summary>
    /// The service desk's issue API (its url ends in the API version path, e.g. ".../rest/api/2").
    /// </summary>
    public interface IAtlassianApi
    {
        [Post("/issue")]
        Task<Issue.CreateIssueResponse> CreateIssue([Body] Issue issue, CancellationToken token = default(CancellationToken));
    }

    /// <summary>
    /// Lets Issue.SendFeedback take an injected API, as the helpdesk's Request does.
    /// </summary>
    public interface IAtlassianApiService
    {
        IAtlassianApi Service { get; }

        /// <summary>The service desk project the issues go to.</summary>
        string ProjectId { get; }
    }

    public class AtlassianApiService : IAtlassianApiService
    {
        /// <summary>
        /// The account's name and password come as the app's encoded string arrays; they sign each request
        /// (basic authentication).
        /// </summary>
        public AtlassianApiService(string[] encodedUsername, string[] encodedPassword, string projectId, string url)
        {
            ProjectId = projectId;
            var client = new HttpClient { BaseAddress = new Uri(url) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                string.Concat(encodedUsername.TransformString(), ":", encodedPassword.TransformString()).Base64Encoding());
            Service = RestService.For<IAtlassianApi>(client, new RefitSettings { TransportExceptionFactory = (request, exception, token) => exception });
        }

        public IAtlassianApi Service { get; }

        public string ProjectId { get; }
    }
}
