/*
 * Groups the data provider, the collected chart data, the metric configuration and the chart group
 * for one chart metric, as settable properties with no logic.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.Charts;
using Shire.Core.Services;
using Shire.Core.Util;

namespace Wolf.Core.Models
{
    public class ChartMetricModel
    {
        public ChartDataProvider DataProvider { get; set; }

        public ChartDataCollection ChartData { get; set; }

        public ChartMetricConfiguration DataConfig { get; set; }

        public ChartGroupModel Group { get; set; }
    }
}
