/*
 * Holds log tag constants whose values equal their own names, such as "Api".
 */
namespace fenreVio.Api
{
	internal static class LogTags
	{
		#region Constants

		public const string Api = nameof(Api);
		public const string Images = nameof(Images);
		public const string Workout = nameof(Workout);
		public const string User = nameof(User);

		#endregion
	}
}
