/*
 * Holds CPU usage statistics split into warmup, in-workout and cooldown sections. The sections
 * start empty, and the stored high-usage threshold is read by callers and passed to each section's
 * AddSample.
 */
using System;
using Wolf.Core.Util.Monitoring;

namespace Wolf.Core.Util{
    public class CpuUtilizationReport : UtilizationReport {
        public virtual CpuUtilizationReportSection Warmup { get; private set; }
        public virtual CpuUtilizationReportSection InWorkout { get; private set; }
        public virtual CpuUtilizationReportSection Cooldown { get; private set; }

        public virtual int CpuHighUsageThreshold { get; private set; }

        public CpuUtilizationReport(TimeSpan samplingInterval, int cpuHighUsageThreshold) : base(samplingInterval) {
            Warmup = new CpuUtilizationReportSection();
            InWorkout = new CpuUtilizationReportSection();
            Cooldown = new CpuUtilizationReportSection();
            CpuHighUsageThreshold = cpuHighUsageThreshold;
        }
    }
}
