/*
 * Item view model for one station in a station changer list. The constructor copies the id, sort
 * order and display name from an AudioPlayerStation. It exposes observable flags (enabled,
 * playing, selected, loading, new, trainer favorite) for binding. The display name prefers a
 * translation for the current language when a language service resolves.
 */
using System;
using System.Linq;
using fenreVio.Collections;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Music.FeedFm;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Core.Music.ViewModels
{
    public class StationChangerItemViewModel : MvvmCross.Core.ViewModels.MvxViewModel
    {
        public string SortOrder { get; private set; }

        public readonly INC<bool> Enabled = new NC<bool>();
        public readonly INC<bool> Playing = new NC<bool>();
        public readonly INC<bool> Selected = new NC<bool>();
        public readonly INC<bool> IsLoading = new NC<bool>();
        public readonly INC<bool> IsNew = new NC<bool>();
        public readonly INC<bool> IsTrainerFavoriteStation = new NC<bool>();

        public readonly INC<string> Id = new NC<string>();
        public readonly INC<string> DisplayName = new NC<string>();

        public StationChangerItemViewModel(AudioPlayerStation station, bool isTrainerFavoriteStation = false)
        {
            Id.Value = station.Id;

            // A null sort order becomes an empty string, so SortOrder is never null.
            SortOrder = station.SortOrder ?? string.Empty;

            IsTrainerFavoriteStation.Value = isTrainerFavoriteStation;

            SetAppropriateDisplayName(station);
        }

        private void SetAppropriateDisplayName(AudioPlayerStation station)
        {
            DisplayName.Value = station.DisplayName;

            // The lookup runs only when the station has translated names and
            // IChangeLanguageService resolves. Otherwise the default name stays.
            if (station.TranslatedNames.CountSafe() > 0 && Mvx.TryResolve(out IChangeLanguageService languageService))
            {
                // The match ignores case, so "EN" matches "en". With no match, FirstOrDefault
                // gives an empty pair with a null Value, which the next check rejects.
                var translatedName = station.TranslatedNames.FirstOrDefault(kvp => kvp.Key.Equals(languageService.CurrentLanguageTwoLetterISOCode, StringComparison.InvariantCultureIgnoreCase));

                if (!string.IsNullOrWhiteSpace(translatedName.Value))
                {
                    DisplayName.Value = translatedName.Value;
                }
            }
        }
    }
}
