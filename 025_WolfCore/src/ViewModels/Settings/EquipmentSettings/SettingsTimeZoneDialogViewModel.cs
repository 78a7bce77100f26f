/*
 * Lets the user pick the device's time zone from a generated list, and Init marks the current zone
 * as selected. Choosing a zone hands its Android name and UTC offset to the time-zone service and
 * closes the dialog. If setting the zone fails, the error is logged and the dialog stays open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MoreLinq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.TimeZone;
using Shire.Core.Util.Extensions;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Onboarding.TimeZone;
using Wolf.Core.Services;
using Logger = fenreVio.Logger;

namespace Wolf.Core.ViewModels.Settings.EquipmentSettings
{
	public class SettingsTimeZoneDialogViewModel : BaseViewModel
	{
		private ITimeZoneService tzService;

		public readonly INCList<AvailableTimeZone> FenrevioTimeZones = new NCList<AvailableTimeZone>();

		public SettingsTimeZoneDialogViewModel(ILocalSettings localSettings, ITimeZoneService tzService) : base(localSettings)
		{
			this.tzService = tzService;
		}

		public async Task Init()
		{
			FenrevioTimeZones.Value = SystemTimeZones.GenerateFenrevioTimeZoneList()
								  .ToList();

			// Every entry is set, so only the zone flagged as current starts selected.
			FenrevioTimeZones.Value.ForEach(x => x.Selected = x.IsCurrentTimeZone);
		}

		private void DoSetTimeZone(AvailableTimeZone timeZone)
		{
			try
			{
				tzService.SetTimeZone(timeZone.AndroidName, timeZone.UTCOffset);

				DoClose();
			}
			catch (Exception ex)
			{
				Logger.Log.Error("DeviceAdmin", $"Error setting time zone named: {timeZone?.AndroidName}", ex);
			}
		}

		public ICommand SetTimeZone
		{
			get
			{
				return new MvxCommand<AvailableTimeZone>(x => DoSetTimeZone(x));
			}
		}
	}
}
