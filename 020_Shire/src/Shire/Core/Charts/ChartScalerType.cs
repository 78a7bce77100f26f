/*
 * Chart scaling choices; None is zero, so an unset value means None.
 */
namespace Shire.Core.Charts
{
	public enum ChartScalerType
	{
		None = 0,
		Speed,
		Elevation,
		BestGuessTreadmillScaler
	}

}
