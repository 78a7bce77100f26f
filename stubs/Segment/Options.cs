// Stand-in for the Segment analytics client library: the per-call options.
namespace Segment.Model
{
	public class Options
	{
		/// <summary>
		/// The id sent for a user not signed in.
		/// </summary>
		public string AnonymousId { get; set; }
	}
}
