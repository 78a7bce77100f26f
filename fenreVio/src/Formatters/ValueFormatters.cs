using System;
using System.Globalization;

namespace fenreVio.Formatters
{
	/// <summary>
	/// The value formatters of the stats.
	/// </summary>
	public static class ValueFormatters
	{
		/// <summary>
		/// Seconds as a clock: "m:ss" under an hour, "h:mm:ss" from an hour on; decimalDigits adds
		/// fractions of a second.
		/// </summary>
		public static readonly IValueFormatter SecondsFormatter = new TimeFormatter(false);

		/// <summary>
		/// Seconds as a short clock: "m:ss" under an hour, "h:mm" (no seconds) from the hours decimalDigits gives on
		/// (an hour when none: the pace's 1, the workout clocks' 10, where their "hrs" label starts), "h:mm:ss" below them.
		/// </summary>
		public static readonly IValueFormatter AbbreviatedTimeFormatter = new TimeFormatter(true);

		/// <summary>
		/// A whole number with group separators: 1234.6 gives "1,235".
		/// </summary>
		public static readonly IValueFormatter IntegerFormatter = new NumberFormatter(false, true);

		/// <summary>
		/// A number with decimalDigits decimals: 2.345 with 2 gives "2.35".
		/// </summary>
		public static readonly IValueFormatter DecimalFormatter = new NumberFormatter(false, false);

		/// <summary>
		/// A percentage with decimalDigits decimals: 4.25 with 1 gives "4.3%".
		/// </summary>
		public static readonly IValueFormatter DecimalPercentFormatter = new NumberFormatter(true, false);

		class TimeFormatter : IValueFormatter
		{
			readonly bool abbreviated;

			public TimeFormatter(bool abbreviated)
			{
				this.abbreviated = abbreviated;
			}

			public string BlankValue => "--:--";

			public string Format(double value, int decimalDigits = 0)
			{
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					return BlankValue;
				}

				var sign = value < 0 ? "-" : string.Empty;
				var digits = abbreviated ? 0 : Math.Max(0, Math.Min(decimalDigits, 3));
				var rounded = Math.Round(Math.Abs(value), digits, MidpointRounding.AwayFromZero);
				var time = TimeSpan.FromSeconds(Math.Floor(rounded));
				var hours = (int)time.TotalHours;

				if (abbreviated && hours >= Math.Max(1, decimalDigits))
				{
					return $"{sign}{hours}:{time.Minutes:00}";
				}

				var fraction = digits > 0
					? (rounded - Math.Floor(rounded)).ToString("F" + digits, CultureInfo.InvariantCulture).Substring(1)
					: string.Empty;
				return hours > 0
					? $"{sign}{hours}:{time.Minutes:00}:{time.Seconds:00}{fraction}"
					: $"{sign}{time.Minutes}:{time.Seconds:00}{fraction}";
			}
		}

		class NumberFormatter : IValueFormatter
		{
			readonly bool percent;
			readonly bool integer;

			public NumberFormatter(bool percent, bool integer)
			{
				this.percent = percent;
				this.integer = integer;
			}

			public string BlankValue => percent ? "--%" : "--";

			public string Format(double value, int decimalDigits = 0)
			{
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					return BlankValue;
				}

				var digits = integer ? 0 : Math.Max(0, decimalDigits);
				var rounded = Math.Round(value, digits, MidpointRounding.AwayFromZero);
				var text = rounded.ToString((integer ? "N" : "F") + digits, CultureInfo.CurrentCulture);
				return percent ? text + "%" : text;
			}
		}
	}
}
