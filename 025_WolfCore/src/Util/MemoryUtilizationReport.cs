/*
 * Holds memory statistics split into warmup, in-workout and cooldown sections, plus Android memory
 * totals that callers set directly. Each section stores the first sample it receives, a running
 * per-field average and a per-field maximum, all as MemorySample objects. Reset zeroes these three
 * samples in place rather than replacing them.
 */
using System;
using Wolf.Core.Util.Monitoring;

namespace Wolf.Core.Util{
    public class MemoryUtilizationReport : UtilizationReport {
        public virtual MemoryUtilizationReportSection Warmup { get; private set; }
        public virtual MemoryUtilizationReportSection InWorkout { get; private set; }
        public virtual MemoryUtilizationReportSection Cooldown { get; private set; }

        /// <summary>
        /// These are public setters, left at zero by the constructor until a caller fills them.
        /// </summary>
        public virtual long AndroidTotalMemoryKb { get; set; }
        public virtual long AndroidThresholdMemoryKb { get; set; }

        public MemoryUtilizationReport(TimeSpan samplingInterval) : base(samplingInterval) {
            Warmup = new MemoryUtilizationReportSection();
            InWorkout = new MemoryUtilizationReportSection();
            Cooldown = new MemoryUtilizationReportSection();
        }

        /// <summary>
        /// Inner class that encapsulates memory statistics.
        /// </summary>
        public class MemoryUtilizationReportSection {
            public int NumberOfSamples { get; private set; }
            /// <summary>
            /// Starts as an empty sample so Reset has an object to zero before any sample arrives.
            /// </summary>
            public virtual MemorySample StartingSample { get; private set; } = new MemorySample();
            public virtual MemorySample AverageValues { get; private set; } = new MemorySample();
            public virtual MemorySample MaxValues { get; private set; } = new MemorySample();

            public void AddSample(MemorySample memorySample) {
                if (NumberOfSamples == 0) {
                    // Stores the caller's sample object itself, so a later Reset also zeroes that
                    // caller-held object.
                    StartingSample = memorySample;
                }

                // The count must be raised before UpdateAverages, which divides by it; with the
                // old count the first sample would divide by zero.
                ++NumberOfSamples;
                UpdateAverages(memorySample);
                UpdateMaxValues(memorySample);
            }

            public void Reset() {
                NumberOfSamples = 0;
                StartingSample.Reset();
                AverageValues.Reset();
                MaxValues.Reset();
            }

            private void UpdateAverages(MemorySample memorySample) {
                // All fields are integer types, so each step truncates; samples 3 then 4 average
                // to 3 + (4 - 3) / 2 = 3 + 0 = 3.
                AverageValues.AndroidAvailableMemoryKb += (memorySample.AndroidAvailableMemoryKb - AverageValues.AndroidAvailableMemoryKb) / NumberOfSamples;
                AverageValues.AndroidTotalPrivateDirtyKb += (memorySample.AndroidTotalPrivateDirtyKb - AverageValues.AndroidTotalPrivateDirtyKb) / NumberOfSamples;
                AverageValues.AndroidTotalProportionalSetSizeKb += (memorySample.AndroidTotalProportionalSetSizeKb - AverageValues.AndroidTotalProportionalSetSizeKb) / NumberOfSamples;
                AverageValues.LinuxResidentSetSizePages += (memorySample.LinuxResidentSetSizePages - AverageValues.LinuxResidentSetSizePages) / NumberOfSamples;
                AverageValues.MonoTotalManagedMemoryKb += (memorySample.MonoTotalManagedMemoryKb - AverageValues.MonoTotalManagedMemoryKb) / NumberOfSamples;
            }

            private void UpdateMaxValues(MemorySample memorySample) {
                // The maxima start at zero, so each field reports at least 0.
                MaxValues.AndroidAvailableMemoryKb = Math.Max(MaxValues.AndroidAvailableMemoryKb, memorySample.AndroidAvailableMemoryKb);
                MaxValues.AndroidTotalPrivateDirtyKb = Math.Max(MaxValues.AndroidTotalPrivateDirtyKb, memorySample.AndroidTotalPrivateDirtyKb);
                MaxValues.AndroidTotalProportionalSetSizeKb = Math.Max(MaxValues.AndroidTotalProportionalSetSizeKb, memorySample.AndroidTotalProportionalSetSizeKb);
                MaxValues.LinuxResidentSetSizePages = Math.Max(MaxValues.LinuxResidentSetSizePages, memorySample.LinuxResidentSetSizePages);
                MaxValues.MonoTotalManagedMemoryKb = Math.Max(MaxValues.MonoTotalManagedMemoryKb, memorySample.MonoTotalManagedMemoryKb);
            }
        }

        /// <summary>
        /// Inner class that encapsulates a sample of memory statistics.
        /// </summary>
        public class MemorySample {
            public virtual int AndroidTotalProportionalSetSizeKb { get; set; }
            public virtual int AndroidTotalPrivateDirtyKb { get; set; }
            public virtual long AndroidAvailableMemoryKb { get; set; }
            public virtual long LinuxResidentSetSizePages { get; set; }
            public virtual long MonoTotalManagedMemoryKb { get; set; }

            /// <summary>
            /// Clears all five fields to zero.
            /// </summary>
            public void Reset() {
                AndroidTotalProportionalSetSizeKb = 0;
                AndroidTotalPrivateDirtyKb = 0;
                AndroidAvailableMemoryKb = 0;
                LinuxResidentSetSizePages = 0;
                MonoTotalManagedMemoryKb = 0;
            }
        }
    }
}
