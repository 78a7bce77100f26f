/*
 * Checks SegmentAnalytics by giving it a client that records each call as a line of text, then
 * comparing the lines after a fixed sequence of events. Each recorded line puts the user id before
 * the slash and the anonymous id after it, so it shows which identity an event went out under.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Analytics;
using Segment;
using Segment.Model;
using Xunit;

namespace fenreVio.Tests
{
	public class AnalyticsTests
	{
		/// <summary>
		/// Records the calls the adaptor makes.
		/// </summary>
		class RecordingClient : IClient
		{
			/// <summary>
			/// These are the calls in the order they were made; the test compares the whole list.
			/// </summary>
			public readonly List<string> Calls = new List<string>();

			public void Initialize(string writeKey, Config config = null) => Calls.Add($"init {writeKey}");

			public Task Identify(string userId, IDictionary<string, object> traits, Options options) => Add($"identify {userId}");

			public Task Alias(string previousId, string userId, Options options) => Add($"alias {previousId}->{userId}");

			/// <summary>
			/// A null options or a null AnonymousId interpolates as empty, so signed-in events end
			/// with a bare slash.
			/// </summary>
			public Task Screen(string userId, string name, string category, IDictionary<string, object> properties, Options options) => Add($"screen {name} {userId}/{options?.AnonymousId}");

			public Task Track(string userId, string eventName, IDictionary<string, object> properties, Options options) => Add($"track {eventName} {userId}/{options?.AnonymousId}");

			Task Add(string call)
			{
				Calls.Add(call);
				return Task.CompletedTask;
			}
		}

		[Fact]
		public async Task Events_go_anonymous_until_sign_in_which_aliases_the_anonymous_id_once()
		{
			var client = new RecordingClient();
			var analytics = new SegmentAnalytics(client);

			// device-1 becomes the anonymous id that events use until a user is identified.
			analytics.Initialize("key", "device-1", null);
			await analytics.Track("Start");
			await analytics.Identity("user-7");
			// Only the last segment of the view model's type name is sent as the screen name.
			await analytics.Screen("Wolf.Core.ViewModels.DashboardViewModel");
			// Identifying the same user again records identify but no second alias.
			await analytics.Identity("user-7");
			// A null identity signs the user out, so Stop goes out under device-1 again.
			await analytics.Identity(null);
			await analytics.Track("Stop");

			Assert.Equal(new[]
			{
				"init key",
				"track Start /device-1",
				"identify user-7",
				"alias device-1->user-7",
				"screen DashboardViewModel user-7/",
				"identify user-7",
				"track Stop /device-1"
			}, client.Calls);
		}
	}
}
