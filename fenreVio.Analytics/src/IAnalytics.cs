/*
 * Contract for an analytics service: set up once with an API key and ids, then identify users and
 * report screens and events asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Segment;

namespace fenreVio.Analytics
{
	public interface IAnalytics
	{
		void Initialize( string apiKey, string anonymousId, string currentlyLoggedInUserId, Config config=null );
		Task Identity( string userId, IDictionary<string, object> traits=null );
		Task Screen( string screenName, IDictionary<string, object> properties=null );
		Task Track( string eventName, IDictionary<string, object> properties=null );
	}
}
