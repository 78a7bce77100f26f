using System;
using System.Globalization;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform.Converters;
using Wolf.Core.Music.Stock;

namespace Wolf.Core.Converters {
    
    /// <summary>
    /// Converts the Models from mobile to common api TRACK formats.
    /// </summary>
    public class MusicTrackToTrackConverter : MvxValueConverter<MusicTrack, MixTrack>
    {

        #region Overrides of MvxValueConverter<MusicTrack,MixTrack>

        /// <summary>
        /// What to do when converting
        /// </summary>
        /// <returns>
        /// The convert.
        /// </returns>
        /// <param name='value'>
        /// Value.
        /// </param>
        /// <param name='targetType'>
        /// Target type.
        /// </param>
        /// <param name='parameter'>
        /// Parameter.
        /// </param>
        /// <param name='culture'>
        /// Culture.
        /// </param>
        protected override MixTrack Convert(MusicTrack value, Type targetType, object parameter, CultureInfo culture)
        {
            // Tracks from the device are never stock music, and they have no catalog id or label,
            // so those fields are set to empty strings rather than null.
            return new MixTrack {
                At = value.TrackStartTimeSeconds,
                Track = new Track {
                    Album = value.Album,
                    Artist = value.Artist,
                    Title = value.Title,
                    IsStockMusic = false,
                    SoundExchangeId = string.Empty,
                    MarketingLabel = string.Empty
                }
            };
        }

        #endregion

        #region Overrides of MvxValueConverter<MusicTrack,MixTrack>

        /// <summary>
        /// What to do when converting back
        /// </summary>
        /// <returns>
        /// The convert back.
        /// </returns>
        /// <param name='value'>
        /// Value.
        /// </param>
        /// <param name='targetType'>
        /// Target type.
        /// </param>
        /// <param name='parameter'>
        /// Parameter.
        /// </param>
        /// <param name='culture'>
        /// Culture.
        /// </param>
        protected override MusicTrack ConvertBack(MixTrack value, Type targetType, object parameter, CultureInfo culture)
        {
            // The stock flag, catalog id and label are dropped, so converting a track there and
            // back loses them.
            return new MusicTrack {
                Artist = value.Track.Artist,
                Album = value.Track.Album,
                Title = value.Track.Title,
                TrackStartTimeSeconds = value.At,
            };
        }

        #endregion
    }
}
