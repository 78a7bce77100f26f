/*
 * Declares disposable stock track info: tracks load asynchronously, changes are observable, and
 * TrackAtTime looks up a track by second offset.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Music.Stock
{
    public interface IWorkoutMusicInfoService : IDisposable
    {
        bool HasMusicTrackInfo { get; }

        IObservable<IList<MusicTrack>> WhenMusicInfoChanged { get; }

        Task<MusicTrack> TrackAtTime(int seconds);

        Task LoadMusicTracks();
    }
}
