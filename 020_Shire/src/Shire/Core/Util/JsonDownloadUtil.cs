using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Shire.Core.Util
{
    /// <summary>
    /// Downloads a JSON document and reads it into the given type; a failed request throws.
    /// </summary>
    public static class JsonDownloadUtil
    {
        private static readonly HttpClient Client = new HttpClient();

        public static async Task<T> DownloadAndParseJson<T>(string url, JsonSerializerSettings settings = null, CancellationToken ct = default(CancellationToken))
        {
            using (var response = await Client.GetAsync(url, ct).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
        }
    }
}
