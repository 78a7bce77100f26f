/*
 * Declares disposable music track info: a track list, a subject publishing changed lists, an async
 * load, and an async lookup of the track at a given second.
 */
namespace Wolf.Core.Services.WorkoutContainer.Music
{
    using MvvmCross.FieldBinding;
    using System;
    using System.Collections.Generic;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;

    public interface IWorkoutMusicInfoService : IDisposable
    {
        bool HasMusicTrackInfo { get; }

        IList<MusicTrack> MusicTracks { get; }

        ISubject<IList<MusicTrack>> WhenMusicInfoChanged { get; }

        Task<MusicTrack> TrackAtTime(int seconds);

        Task LoadMusicTracks();
    }
}
