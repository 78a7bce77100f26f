/*
 * Lists the sign-in providers: fenrevio, google and facebook.
 */
namespace fenreVio.Api
{
	public enum LoginProvider
	{
		fenrevio,
		google,
		facebook
	}
}
