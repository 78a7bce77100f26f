/*
 * Turns a long chart index into label text; ResolveLabel also takes whether units are metric.
 */
namespace Shire.Core.Charts
{
	public interface IChartLabelUtil
	{
		string ResolveLabel(long i, bool isMetric);
		string GetTimeLabelForIndex(long i);
		string GetKmLabelForIndex(long i);
		string GetMileLabelForIndex(long i);
		string GetCalorieLabelForIndex(long i);
	}
}
