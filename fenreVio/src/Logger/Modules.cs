namespace fenreVio.Logger
{
	/// <summary>
	/// Tags of the shared modules.
	/// </summary>
	public static class Modules
	{
		public const string Api = "Api";
	}
}
