/*
 * Checks two pieces of API support: the contract resolver that writes property names in snake
 * case, and the default Polly retry policy. The policy's waits are captured by replacing Polly's
 * SystemClock.SleepAsync, so the test runs without sleeping.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.Support;
using Newtonsoft.Json;
using Polly.Utilities;
using Xunit;

namespace fenreVio.Tests
{
	public class ApiSupportTests
	{
		class Body
		{
			public string UserId { get; set; }
			public string FirstName { get; set; }
			public int HRMax { get; set; }
		}

		[Fact]
		public void Snake_case_resolver_names_properties_as_the_api_expects()
		{
			var json = JsonConvert.SerializeObject(new Body { UserId = "42", FirstName = "Ann", HRMax = 180 },
				new JsonSerializerSettings { ContractResolver = new SnakeCasePropertyNamesContractResolver() });

			// Every capital starts a new word, so HRMax becomes h_r_max, not hr_max.
			Assert.Equal("{\"user_id\":\"42\",\"first_name\":\"Ann\",\"h_r_max\":180}", json);
		}

		[Fact]
		public async Task Default_policy_retries_web_exceptions_three_times_waiting_2_4_8_seconds()
		{
			var waits = new List<TimeSpan>();
			var sleep = SystemClock.SleepAsync;
			// The replacement records each wait and returns at once; SystemClock is process-wide,
			// so the finally block puts the original back.
			SystemClock.SleepAsync = (span, token) => { waits.Add(span); return Task.CompletedTask; };
			try
			{
				var attempts = 0;
				await Assert.ThrowsAsync<WebException>(() => DefaultPolicies.DefaultPolicy.ExecuteAsync(() =>
				{
					attempts++;
					throw new WebException("offline");
				}));
				// That is one first try plus three retries.
				Assert.Equal(4, attempts);
				// The waits double from two seconds: 2, 4, then 8.
				Assert.Equal(new[] { 2, 4, 8 }, waits.ConvertAll(x => (int)x.TotalSeconds));

				attempts = 0;
				await Assert.ThrowsAsync<InvalidOperationException>(() => DefaultPolicies.DefaultPolicy.ExecuteAsync(() =>
				{
					attempts++;
					throw new InvalidOperationException();
				}));
				// Exceptions other than WebException are not retried, so the delegate runs once.
				Assert.Equal(1, attempts);
			}
			finally
			{
				SystemClock.SleepAsync = sleep;
			}
		}
	}
}
