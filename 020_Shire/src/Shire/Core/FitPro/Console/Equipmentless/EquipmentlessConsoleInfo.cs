/*
 * Reports fixed identity and capability values for a console with no equipment. Every Can and
 * Supports flag is false, and all speed, incline, gear, resistance and timeout values are zero.
 * Identity numbers are 111 and the name strings read "Equipmentless". Every member is a virtual
 * computed property with no state, so a subclass can change any single value by overriding it.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core;

namespace Shire.Core.FitPro.Console.Equipmentless
{
	public class EquipmentlessConsoleInfo : IConsoleInfo
	{
		#region -- Properties --
		public virtual int ModelNumber => 111;

		public virtual int PartNumber => 111;

		public virtual bool IsClubUnit => false;

		public virtual bool IsSystemMarketTypeClub => false;

		public virtual bool IsClub => false;

		public virtual int SoftwareVersion => 111;

		public virtual int HardwareVersion => 111;

		public virtual string FirmwareVersion => "Equipmentless";

		public virtual int SerialNumber => 111;

		public virtual Manufacturer ManufacturerId => Manufacturer.Fenrevio;

		public virtual ConsoleType MachineType => ConsoleType.Equipmentless;

		public virtual string Name => "Equipmentless";

		public virtual string BrainboardSerialNumber => "Equipmentless";

		public virtual int MasterLibraryVersion => 111;

		public virtual int MasterLibraryBuild => 111;

		public virtual bool SupportsConstantWatts => false;

		public virtual bool SystemUnits => false;

		public virtual double MaxKph => 0;

		public virtual double MinKph => 0;

		public virtual double MaxIncline => 0;

		public virtual double MinIncline => 0;

		public virtual int GearOption => 0;
		
		public virtual int MinGear => 0;

		public virtual int MaxGear => 0;
		
		public virtual double MinResistanceLevel => 0;

		public virtual double MaxResistanceLevel => 0;

		/// <summary>
		/// Because MaxWeight is double.MaxValue, no finite user weight can go over the limit, even
		/// though the other ranges are zero.
		/// </summary>
		public virtual double MaxWeight => double.MaxValue;

		public virtual bool CanSetKph => false;
		
		public virtual bool CanSetActivationLock => false;
		
		public virtual bool CanSetIncline => false;

		public virtual bool SupportsVerticalGain => false;
		
		public virtual bool SupportsVerticalNet => false;
		
		public virtual bool SupportsStartRequested => false;
		
		public virtual bool SupportsRequireStartRequested => false;
		
		public virtual bool SupportsKeyPressObserved => false;

		public virtual bool SupportsPulse => false;

		public virtual bool CanSetResistance => false;
		
		public virtual bool CanSetGear => false;

		public virtual int WarmUpTimeoutSeconds => 0;

		public virtual int CoolDownTimeoutSeconds => 0;

		public virtual int PauseTimeoutSeconds => 0;

		public virtual int IdleTimeoutSeconds => 0;

		public virtual double TotalMeters => 0;

		public virtual int TotalTime => 0;

		public virtual double Weight => 0;

		#endregion
	}
}
