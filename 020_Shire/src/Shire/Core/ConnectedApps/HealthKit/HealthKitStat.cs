/*
 * One HealthKit sample: a value at an absolute time, which the translator makes relative to
 * workout start.
 */
using System;

namespace Shire.Core.ConnectedApps.HealthKit
{
	public class HealthKitStat
	{
		public DateTime Timestamp { get; set; }

		public double Value { get; set; }

		public HealthKitStat(DateTime timestamp, double value)
		{
			Timestamp = timestamp;
			Value = value;
		}
	}
}
