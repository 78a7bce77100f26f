/*
 * Chart drawing styles; Default is an alias with Linear's value, not a separate style.
 */
namespace Shire.Core.Charts
{
	public enum ChartRenderType
	{
		Linear,
		Stepped,
		Filled,
		Default = Linear
	}

}
