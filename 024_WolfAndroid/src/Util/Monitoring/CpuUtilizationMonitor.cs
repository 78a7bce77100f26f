using System;
using Wolf.Core.Util;

namespace Wolf.Android.Util.Monitoring
{
    public interface ICpuUtilizationMonitor
    {
        CpuUtilizationReport Report { get; }
    }

    /// <summary>
    /// Holds the CPU report of this run; samples above the high-usage threshold (percent) are counted apart.
    /// </summary>
    public class CpuUtilizationMonitor : ICpuUtilizationMonitor
    {
        private static readonly TimeSpan SamplingInterval = TimeSpan.FromSeconds(10);
        private const int CpuHighUsageThreshold = 80;

        public CpuUtilizationMonitor()
        {
            Report = new CpuUtilizationReport(SamplingInterval, CpuHighUsageThreshold);
        }

        public CpuUtilizationReport Report { get; }
    }
}
