/*
 * Lists API environments; only Prod and Test carry LaunchDarklyEnvironment.
 */
namespace fenreVio.Api.Environments
{
	public enum Environments
	{
		[LaunchDarklyEnvironment]
		Prod,
		[LaunchDarklyEnvironment]
		Test,
		Dev,
		Custom
	}
}
