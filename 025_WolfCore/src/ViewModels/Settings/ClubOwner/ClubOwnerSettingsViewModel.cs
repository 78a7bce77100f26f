/*
 * Builds the club-owner variant of the settings screen. It reuses the primary settings view model
 * but replaces its equipment list with four entries: equipment info, maintenance, equipment
 * settings and Wi-Fi.
 */
using System.Collections.Generic;
using fenreVio.Api;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.Settings.ClubOwner {
	public class ClubOwnerSettingsViewModel : PrimarySettingsViewModel {
		protected override bool FromClubOwnerSettings => true;

		public ClubOwnerSettingsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, ICurrentConsoleService currentConsoleService) :
			base(localSettings, fenrevioApi, currentConsoleService) {

			// The collection is built in the constructor, so the override below runs as soon as
			// the object exists.
			BuildSettingsCollection();
		}

		#region Overrides

		protected override void BuildSettingsCollection() {
			base.BuildSettingsCollection();

			// Runs after the base build, so this list replaces any equipment list the base step
			// assigned.
			EquipmentList.Value = BuildEquipmentList();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Only the first two cells pass changeHighlightColor: true; the other two keep the cell
		/// model's default.
		/// </summary>
		protected override IList<SettingsCollectionCellModel> BuildEquipmentList() =>
			new List<SettingsCollectionCellModel>() {
				new SettingsCollectionCellModel(AppStrings.settings_equipment_info, "icn_info_circle_line", new MvxCommand(DoOpenEquipmentInfo), changeHighlightColor: true),
				new SettingsCollectionCellModel(AppStrings.settings_maintenance, "icn_maintenance_line", new MvxCommand(DoOpenMaintenance), changeHighlightColor: true),
				new SettingsCollectionCellModel(AppStrings.settings_equipment_settings, "icn_equipment_settings", new MvxCommand(DoOpenEquipmentSettings)),
				new SettingsCollectionCellModel(AppStrings.settings_wi_fi, "icn_wifi_line", new MvxCommand(DoOpenWifi)),
			};

		#endregion
	}
}
