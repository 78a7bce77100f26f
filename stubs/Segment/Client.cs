// Stand-in for the Segment analytics client library: a client of Segment's HTTP tracking API
// (identify, alias, screen, track), written from the calls the app makes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Segment.Model;

namespace Segment
{
	/// <summary>
	/// Receives the client's error messages.
	/// </summary>
	public delegate void LogDelegate(string message);

	public interface IClient
	{
		void Initialize(string writeKey, Config config = null);

		Task Identify(string userId, IDictionary<string, object> traits, Options options);

		Task Alias(string previousId, string userId, Options options);

		Task Screen(string userId, string name, string category, IDictionary<string, object> properties, Options options);

		Task Track(string userId, string eventName, IDictionary<string, object> properties, Options options);
	}

	/// <summary>
	/// Sends each call as one JSON message to the API's /v1/{type} path, authenticated by the write
	/// key. Failures are reported to <see cref="Logger"/>, never thrown.
	/// </summary>
	public class Client : IClient
	{
		string writeKey;
		Config config = new Config();
		HttpClient http;

		public LogDelegate Logger { get; set; }

		public void Initialize(string writeKey, Config config = null)
		{
			this.writeKey = writeKey;
			this.config = config ?? new Config();
			http?.Dispose();
			http = new HttpClient { Timeout = this.config.Timeout };
		}

		public Task Identify(string userId, IDictionary<string, object> traits, Options options)
		{
			return Send("identify", userId, options, new Dictionary<string, object> { ["traits"] = traits });
		}

		public Task Alias(string previousId, string userId, Options options)
		{
			return Send("alias", userId, options, new Dictionary<string, object> { ["previousId"] = previousId });
		}

		public Task Screen(string userId, string name, string category, IDictionary<string, object> properties, Options options)
		{
			return Send("screen", userId, options, new Dictionary<string, object> { ["name"] = name, ["category"] = category, ["properties"] = properties });
		}

		public Task Track(string userId, string eventName, IDictionary<string, object> properties, Options options)
		{
			return Send("track", userId, options, new Dictionary<string, object> { ["event"] = eventName, ["properties"] = properties });
		}

		/// <summary>
		/// Each call is posted on its own and awaited here, whereas the Segment library queues
		/// messages and sends them in batches from a background flush.
		/// </summary>
		async Task Send(string type, string userId, Options options, Dictionary<string, object> fields)
		{
			if (http == null)
			{
				Logger?.Invoke($"Segment: {type} before Initialize, not sent");
				return;
			}

			// With neither a user id nor an anonymous id, this stub only logs and drops the
			// message, whereas the Segment library throws InvalidOperationException.
			if (string.IsNullOrEmpty(userId) && string.IsNullOrEmpty(options?.AnonymousId))
			{
				Logger?.Invoke($"Segment: {type} needs a user id or an anonymous id, not sent");
				return;
			}

			fields["type"] = type;
			fields["userId"] = userId;
			fields["anonymousId"] = options?.AnonymousId;
			fields["messageId"] = Guid.NewGuid().ToString();
			fields["timestamp"] = DateTime.UtcNow.ToString("o");

			try
			{
				using (var request = new HttpRequestMessage(HttpMethod.Post, $"{config.Host.TrimEnd('/')}/v1/{type}"))
				{
					request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(writeKey + ":")));
					request.Content = new StringContent(JsonConvert.SerializeObject(fields), Encoding.UTF8, "application/json");
					using (var response = await http.SendAsync(request).ConfigureAwait(false))
					{
						if (!response.IsSuccessStatusCode)
						{
							Logger?.Invoke($"Segment: {type} failed with {(int)response.StatusCode}");
						}
					}
				}
			}
			catch (Exception e)
			{
				Logger?.Invoke($"Segment: {type} failed: {e.Message}");
			}
		}
	}
}
