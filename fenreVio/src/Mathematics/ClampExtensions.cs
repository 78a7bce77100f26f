/*
 * Extension forms of MathUtils.Clamp for int, float and double, so a value reads as
 * value.Clamp(min, max).
 */
namespace fenreVio.Mathematics
{
	public static class ClampExtensions
	{
		public static int Clamp(this int value, int min, int max) => MathUtils.Clamp(value, min, max);

		public static float Clamp(this float value, float min, float max) => MathUtils.Clamp(value, min, max);

		public static double Clamp(this double value, double min, double max) => MathUtils.Clamp(value, min, max);
	}
}
