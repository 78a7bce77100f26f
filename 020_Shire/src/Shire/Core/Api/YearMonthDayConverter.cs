/*
 * Json.NET ISO date converter fixed to the year-month-day format, with no time part.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Shire.Core.Api
{
    public class YearMonthDayConverter : IsoDateTimeConverter
    {
        public YearMonthDayConverter()
        {
            this.DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
