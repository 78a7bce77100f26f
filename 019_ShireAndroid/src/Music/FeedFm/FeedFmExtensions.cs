/*
 * Extension methods that turn Feed.fm player SDK objects into the app's core music types: a play
 * becomes an AudioTrack, a station's Options map becomes an AudioPlayerStation, a StationList
 * becomes a List of Station, and an SDK state plus a pause reason becomes an AudioPlayerState. The
 * station parser uses four private helpers that each read one key from the native Options
 * dictionary and return null or false, rather than throwing, when the key is missing or
 * unreadable.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Android.Runtime;
using FM.Feed.Android.Playersdk.Models;
using fenreVio.Logger;
using MvvmCross.Binding.ExtensionMethods;
using Shire.Core.Music.FeedFm;
using Log = fenreVio.Logger.Log;
using PlayerState = Shire.Core.Music.FeedFm.AudioPlayerState;
using FeedFmPlayerState = FM.Feed.Android.Playersdk.State;

namespace Shire.Android.Music.FeedFm
{
    public static class FeedFmExtensions
    {
        /// <summary>
        /// Reads play.AudioFile and its Release, Artist and Track without null checks, so a null
        /// among them throws to the caller; duration in seconds becomes a TimeSpan, e.g. 215 gives
        /// 3:35.
        /// </summary>
        public static AudioTrack ToAudioTrack(this Play play)
        {
            return new AudioTrack
            {
                Album = play.AudioFile.Release.Title,
                Artist = play.AudioFile.Artist.Name,
                Title = play.AudioFile.Track.Title,
                TrackDuration = TimeSpan.FromSeconds(play.AudioFile.DurationInSeconds),
                Url = play.AudioFile.Url
            };
        }

        /// <summary>
        /// Disconnected and AvailableOfflineOnly count as ready besides ReadyToPlay; every other
        /// state, Playing and Paused included, gives false.
        /// </summary>
        public static bool IsReadyToPlay(this PlayerState state)
        {
            return (state == PlayerState.AvailableOfflineOnly || state == PlayerState.Disconnected || state == PlayerState.ReadyToPlay);
        }

        /// <summary>
        /// Absent or unparsable keys give null for strings and collections and false for flags, so
        /// a station with no metadata still yields an object with empty fields.
        /// </summary>
        public static AudioPlayerStation ParseMetadata(this Station feedFmStation)
        {
            try
            {
                return new AudioPlayerStation
                {
                    Id = TryParseMetadataString(feedFmStation.Options, "id"),
                    DisplayName = TryParseMetadataString(feedFmStation.Options, "displayName"),
                    InternalName = TryParseMetadataString(feedFmStation.Options, "internalName"),
                    SortOrder = TryParseMetadataString(feedFmStation.Options, "sortOrder"),
                    IsDomestic = TryParseMetadataBool(feedFmStation.Options, "isDomestic"),
                    IsProduction = TryParseMetadataBool(feedFmStation.Options, "isProduction"),
                    IsSelectableStation = TryParseMetadataBool(feedFmStation.Options, "isSelectableStation"),
                    Genres = TryParseMetadataStringList(feedFmStation.Options, "genres"),
                    TranslatedNames = TryParseMetadataStringDict(feedFmStation.Options, "translatedNames"),
                    FirstPlay = TryParseMetadataBool(feedFmStation.Options, "firstPlay"),
                    HasListened = TryParseMetadataBool(feedFmStation.Options, "hasListened"),
                    TFSTrainerId = TryParseMetadataString(feedFmStation.Options, "tfsTrainerId"),
                    OverridesUserPreference = TryParseMetadataBool(feedFmStation.Options, "overridesUserPreference")
                };
            }
            catch (Exception e)
            {
                // Reached only if something escapes the helpers, such as feedFmStation itself
                // being null; the caller then gets null rather than a partly filled station.
                Log.Error("Audio", e.GetType().Name + " occurred in FeedFmExtensions.ParseMetadata", e);
                return null;
            }

        }

        /// <summary>
        /// A present key gives its value's ToString(); a key mapped to a null Java object throws
        /// inside the try and is logged, also giving null.
        /// </summary>
        private static string TryParseMetadataString(IDictionary<string, Java.Lang.Object> nativeOptions, string key)
        {
            try
            {
                if (key != null && nativeOptions != null && nativeOptions.ContainsKey(key)) return nativeOptions[key].ToString();
            }
            catch (Exception e)
            {
                Log.Error("Audio", "Error in TryParseMetadataString for key " + (key ?? "<null>"), e);
            }
            return null;
        }

        private static bool TryParseMetadataBool(IDictionary<string, Java.Lang.Object> nativeOptions, string key)
        {
            try
            {
                // bool.TryParse accepts only true or false, ignoring case, so a value such as 1 or
                // yes yields false, the same as a missing key.
                if (key != null && nativeOptions != null && nativeOptions.ContainsKey(key) && bool.TryParse(nativeOptions[key].ToString(), out var result))
                    return result;
            }
            catch (Exception e)
            {
                Log.Error("Audio", "Error in TryParseMetadataBool for key " + (key ?? "<null>"), e);
            }
            return false;
        }

        private static List<string> TryParseMetadataStringList(IDictionary<string, Java.Lang.Object> nativeOptions, string key)
        {
            try
            {
                // Only a JavaList value is read; any other type, e.g. a single string, gives null
                // rather than a one-item list.
                if (key != null && nativeOptions != null && nativeOptions.ContainsKey(key) && nativeOptions[key] is JavaList list)
                {
                    var listSize = list.Size();
                    var stringList = new List<string>(listSize);
                    for (var i = 0; i < listSize; i++)
                    {
                        // Items are kept as their ToString() text; a null item throws and the
                        // whole result becomes null.
                        stringList.Add(list[i].ToString());
                    }

                    return stringList;
                }
            }
            catch (Exception e)
            {
                Log.Error("Audio", "Error in TryParseMetadataStringList for key " + (key ?? "<null>"), e);
            }
            return null;
        }

        private static Dictionary<string, string> TryParseMetadataStringDict(IDictionary<string, Java.Lang.Object> nativeOptions, string key)
        {
            try
            {
                if (key != null && nativeOptions != null && nativeOptions.ContainsKey(key) && nativeOptions[key] is Java.Util.AbstractMap map)
                {
                    var mapSize = map.Size();
                    var stringDict = new Dictionary<string, string>(mapSize);
                    for (var i = 0; i < mapSize; i++)
                    {
                        // Keys and values are paired by position in KeySet() and Values(), which
                        // both enumerate the same map; both are fetched again on each pass.
                        var stringKey = map.KeySet()?.ElementAt(i)?.ToString();
                        var stringValue = map.Values()?.ElementAt(i)?.ToString();
                        // Pairs with a blank key or value are skipped, so the result can hold
                        // fewer entries than mapSize; a repeated key text keeps the last value.
                        if (!string.IsNullOrWhiteSpace(stringKey) && !string.IsNullOrWhiteSpace(stringValue))
                            stringDict[stringKey] = stringValue;
                    }
                    return stringDict;
                };
            }
            catch (Exception e)
            {
                Log.Error("Audio", "Error in TryParseMetadataStringDict for key " + (key ?? "<null>"), e);
            }
            return null;
        }

        /// <summary>
        /// Each element is cast to Station by index; an element of another type throws, and nothing
        /// here catches it.
        /// </summary>
        public static List<Station> ConvertToList(this StationList stationList)
        {
            var list = new List<Station>(stationList.Size());
            for (var i = 0; i < stationList.Size(); i++)
            {
                list.Add((Station)stationList.Get(i));
            }

            return list;
        }

        /// <summary>
        /// Each SDK state maps to the core state of the same name, and pauseType matters only for
        /// Paused; e.g. Paused with Fueling gives FuelingPaused, while Playing with Fueling gives
        /// Playing.
        /// </summary>
        public static PlayerState ToPlayerState(this FeedFmPlayerState feedFmState, PauseMusicType pauseType)
        {
            if (feedFmState == FeedFmPlayerState.AvailableOfflineOnly)
            {
                return PlayerState.AvailableOfflineOnly;
            }
            if (feedFmState == FeedFmPlayerState.Paused)
            {
                // A paused state maps to a specific paused state for these pause types; any
                // other pause type is a plain pause.
                switch (pauseType)
                {
                    // Both disconnect reasons give Disconnected, which IsReadyToPlay treats as
                    // ready.
                    case PauseMusicType.BleDisconnect:
                    case PauseMusicType.NoboDisconnect:
                        return PlayerState.Disconnected;
                    case PauseMusicType.Fueling:
                        return PlayerState.FuelingPaused;
                    case PauseMusicType.Pairing:
                        return PlayerState.PairingPaused;
                }
                return PlayerState.Paused;
            }
            if (feedFmState == FeedFmPlayerState.Playing)
            {
                return PlayerState.Playing;
            }
            if (feedFmState == FeedFmPlayerState.ReadyToPlay)
            {
                return PlayerState.ReadyToPlay;
            }
            if (feedFmState == FeedFmPlayerState.Stalled)
            {
                return PlayerState.Stalled;
            }
            if (feedFmState == FeedFmPlayerState.Unavailable)
            {
                return PlayerState.Unavailable;
            }
            if (feedFmState == FeedFmPlayerState.Uninitialized)
            {
                return PlayerState.Uninitialized;
            }
            if (feedFmState == FeedFmPlayerState.WaitingForItem)
            {
                return PlayerState.WaitingForItem;
            }

            // Reached for any unmapped SDK state.
            throw new ArgumentOutOfRangeException(nameof(feedFmState), feedFmState, "Unknown PlayerState");
        }
    }
}
