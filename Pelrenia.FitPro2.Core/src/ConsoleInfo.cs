/*
 * Builds a fixed description of a FitPro2 console when it is constructed, taking identity fields
 * from the product info and limits from the console's latest basic info. Each capability flag
 * combines the console's support for a feature id with a check on the reported range or device
 * type. Fields this protocol does not supply are set to zero. Construction throws unless the
 * latest basic info is a FenreVioPro2ConsoleBasicInfo.
 */
using System;
using System.Text.RegularExpressions;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.FitPro2.Core.DataObjects;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro2.Core.Features;
using SC = Pelrenia.Core;

namespace Pelrenia.FitPro2.Core
{
	internal class ConsoleInfo : ConsoleInfoBase
	{
		/// <summary>
		/// Serial value that product info uses to mean "none"; it is shown as "N/A" just like a
		/// null serial.
		/// </summary>
		const string NoSerialNumber = "NO_SERIAL_NUMBER";
		public override int ModelNumber { get; }

		public override int PartNumber { get; }

		/// <summary>
		/// Starts from the basic info's club-unit flag, but internal code can change it later;
		/// IsSystemMarketTypeClub only reads this value.
		/// </summary>
		internal bool OverrideSystemMarketTypeClub { get; set; }
		
		public override bool IsSystemMarketTypeClub => OverrideSystemMarketTypeClub;

		public override int SoftwareVersion { get; }
			
		public override int HardwareVersion { get; }

		public override string FirmwareVersion { get; }

		public override int SerialNumber { get; }

		public override Manufacturer ManufacturerId { get; }

		public override ConsoleType MachineType { get; }

		public override string Name { get; }

		public override string BrainboardSerialNumber { get; }

		public override int MasterLibraryVersion { get; }

		public override int MasterLibraryBuild { get; }

		public override bool CanSetKph { get; }

		public override bool CanSetActivationLock { get; }

		public override bool CanSetIncline { get; }

		public override bool SupportsVerticalGain { get; }

		public override bool SupportsVerticalNet { get; }

		public override bool SupportsStartRequested { get; }

		public override bool SupportsRequireStartRequested { get; }

		public override bool SupportsKeyPressObserved { get; }

		public override bool SupportsPulse { get; }

		public override bool CanSetResistance { get; }

		public override bool CanSetGear { get; }

		public override bool SupportsConstantWatts { get; }

		public ConsoleInfo(FenreVioPro2Console console, ProductInfo productInfo) : base(console)
		{
			if (!(console.LatestBasicInfo is FenreVioPro2ConsoleBasicInfo basicInfo))
			{
				throw new Exception($"LatestBasicInfo should have been {nameof(FenreVioPro2ConsoleBasicInfo)} but was {console.LatestBasicInfo.GetType()}");
			}

			// Removes every non-digit from the model name, so "X32i" becomes "32" and gives 32. If
			// no digits remain or the digits overflow an int, parsing fails and ModelNumber keeps
			// 0.
			if (int.TryParse(Regex.Replace(productInfo.ModelName, @"[\D]", string.Empty), out var modelNumber))
			{
				ModelNumber = modelNumber;
			}

			PartNumber = productInfo.SoftwarePartNumber;
			OverrideSystemMarketTypeClub = basicInfo.IsClubUnit;
			SoftwareVersion = 0;
			HardwareVersion = 0;
			FirmwareVersion = productInfo.SoftwareVersion;
			SerialNumber = 0;
			ManufacturerId = Manufacturer.ICON;

			var machineType = basicInfo.DeviceType.ToConsoleType();
			MachineType = machineType;

			Name = productInfo.ModelName;

			if (productInfo.SerialNumber == null || productInfo.SerialNumber == NoSerialNumber)
			{
				BrainboardSerialNumber = "N/A";
			}
			else
			{
				BrainboardSerialNumber = productInfo.SerialNumber;
			}

			MasterLibraryVersion = 0;
			MasterLibraryBuild = 0;

			// Aerobic machines never get settable kph, because FitPro2ConsoleBasicInfo also stores
			// their TargetKph values as cadence. The range must not be empty: min 0 and max 0
			// gives false.
			CanSetKph = console.FeatureIdSupported(FeatureId.TargetKph) && basicInfo.MaxKph > basicInfo.MinKph && !machineType.IsAerobicMachine();
			CanSetIncline = console.FeatureIdSupported(FeatureId.TargetGradePercent) && basicInfo.MaxGrade > basicInfo.MinGrade;
			// A resistance scale needs a maximum above 2 to count as settable.
			CanSetResistance = console.FeatureIdSupported(FeatureId.TargetResistanceLevel) && basicInfo.MaxResistanceLevel > 2d;
			CanSetActivationLock = console.FeatureIdSupported(FeatureId.Activation);
			// A missing gear block counts as 0 gears, so gears are only settable when there are at
			// least two.
			CanSetGear = console.FeatureIdSupported(FeatureId.Gear) && (basicInfo.Gear?.MaxGear ?? 0) > 1;
			// Vertical gain and vertical net also require grade control.
			SupportsVerticalGain = console.FeatureIdSupported(FeatureId.VerticalMetersGain) && console.FeatureIdSupported(FeatureId.TargetGradePercent);
			SupportsVerticalNet = console.FeatureIdSupported(FeatureId.VerticalMetersNet) && console.FeatureIdSupported(FeatureId.TargetGradePercent);
			SupportsStartRequested = console.FeatureIdSupported(FeatureId.StartRequested);
			// Both start flags come from the same StartRequested feature.
			SupportsRequireStartRequested = console.FeatureIdSupported(FeatureId.StartRequested);
			SupportsConstantWatts = console.FeatureIdSupported(FeatureId.GoalWatts);
			SupportsKeyPressObserved = console.FeatureIdSupported(FeatureId.KeyCooked);
			SupportsPulse = console.FeatureIdSupported(FeatureId.Pulse);
		}
	}
}
