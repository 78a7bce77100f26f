/*
 * A named value, held as a read-only name and value pair.
 */
namespace fenreVio.Api
{
	public interface IUserAgent
	{
		string Name { get; }
		string Value { get; }
	}
}
