/*
 * Checks the stat value formatters under the invariant culture, which is set first so separators
 * do not depend on the host.
 */
using System.Globalization;
using fenreVio.Formatters;
using Xunit;

namespace fenreVio.Tests
{
	public class FormatterTests
	{
		[Fact]
		public void Value_formatters_format_stats()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

			// Seconds show as m:ss below an hour and as h:mm:ss from 3600 on; 3725 is 1 h 2 min 5
			// s.
			Assert.Equal("1:05", ValueFormatters.SecondsFormatter.Format(65));
			Assert.Equal("1:02:05", ValueFormatters.SecondsFormatter.Format(3725, 0));
			Assert.Equal("1:02:05", ValueFormatters.AbbreviatedTimeFormatter.Format(3725, 10));
			// 1234.6 rounds to 1235 and gets a thousands separator.
			Assert.Equal("1,235", ValueFormatters.IntegerFormatter.Format(1234.6, 0));
			Assert.Equal("2.35", ValueFormatters.DecimalFormatter.Format(2.345, 2));
			// The percent formatter keeps the value as given, 4.25 shown as 4.3 with one digit.
			Assert.Equal("4.3%", ValueFormatters.DecimalPercentFormatter.Format(4.25, 1));
			Assert.Equal("--:--", ValueFormatters.SecondsFormatter.BlankValue);
		}
	}
}
