/*
 * Accumulates CPU samples for one workout phase: the first value, a running average, the maximum,
 * and the number of samples above a threshold given on each call. Reset sets all of them back to
 * zero.
 */
using System;

namespace Wolf.Core.Util{
    public class CpuUtilizationReportSection {
        public virtual int NumSamples { get; private set; }
        public virtual long SamplesOverHighUsageThreshold { get; private set; }
        public virtual double StartingCpuUtil { get; private set; }
        public virtual double AvgCpuUtil { get; private set; }
        public virtual double MaxCpuUtil { get; private set; }

        public void AddSample(double cpuUtilization, int cpuHighUsageThreshold) {
            if (NumSamples == 0) {
                StartingCpuUtil = cpuUtilization;
            }

            ++NumSamples;
            // Incremental mean: samples 20 then 40 give 20, then 20 + (40 - 20) / 2 = 30.
            AvgCpuUtil += (cpuUtilization - AvgCpuUtil) / NumSamples;
            MaxCpuUtil = Math.Max(MaxCpuUtil, cpuUtilization);

            // Strictly greater, so a sample equal to the threshold is not counted.
            if (cpuUtilization > cpuHighUsageThreshold) {
                ++SamplesOverHighUsageThreshold;
            }
        }

        public void Reset() {
            NumSamples = 0;
            SamplesOverHighUsageThreshold = 0;
            StartingCpuUtil = 0.0;
            AvgCpuUtil = 0.0;
            MaxCpuUtil = 0.0;
        }
    }
}
