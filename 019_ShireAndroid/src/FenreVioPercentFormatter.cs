/*
 * Formats chart axis values as percentages by multiplying by 100 with the chosen decimal places,
 * so 0.256 at precision 1 shows "25.6%".
 */
using Android.Runtime;
using MikePhil.Charting.Components;
using MikePhil.Charting.Formatter;

namespace Shire.Android
{
	public class fenreVioPercentFormatter : Java.Lang.Object, IAxisValueFormatter
	{
		private readonly string formatString;

		public fenreVioPercentFormatter(int precision = 0)
		{
			formatString = "{0:N" + precision.ToString() + "}%";
		}

		public string GetFormattedValue(float value, AxisBase axis)
		{
			return string.Format(formatString, value * 100);
		}
	}
}
