/*
 * Checks that MusicStateService turns the player states a FeedFmService reports into its five
 * async callbacks. The test subclass pushes states straight into the base class's
 * playerStateChanged stream. Watch wires each callback to append a name to a list and runs Init
 * synchronously. Each test then compares the names in order, after the using block has disposed
 * the service.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Shire.Core.Music.FeedFm;
using Xunit;

namespace Shire.Core.Tests
{
    public class MusicStateServiceTests
    {
        /// <summary>
        /// A music player over the FeedFmService base that reports the states a platform player would.
        /// </summary>
        private class Player : FeedFmService
        {
            /// <summary>
            /// Nulls go to the base, and the overrides below answer empty, null or false. Of the
            /// overrides, only Play and Stop report a state.
            /// </summary>
            public Player() : base(null, null, null) { }

            public void Report(AudioPlayerState state) => playerStateChanged.OnNext(state);

            public override void Play() => Report(AudioPlayerState.Playing);
            /// <summary>
            /// Reports no player state and only records the pause type, so a 'paused' callback
            /// after it is not raised through Report.
            /// </summary>
            public override void Pause(PauseMusicType pauseMusicType = PauseMusicType.ManualPause) => PauseType = pauseMusicType;
            public override void Stop() => Report(AudioPlayerState.Unavailable);
            public override string ClientId => null;
            public override AudioPlayerStation ActiveStation => null;
            public override AudioTrack ActiveTrack => null;
            public override float? CurrentPlayDuration => null;
            public override float? CurrentPlaybackTime => null;
            public override bool CanSkip => false;
            public override List<AudioTrack> PlayHistory => new List<AudioTrack>();
            public override List<AudioPlayerStation> Stations => new List<AudioPlayerStation>();
            public override bool ChangeToStationWithName(string internalName) => false;
            public override void SetVolume(float volume) { }
            public override void Seek() { }
            public override void Skip() { }
            public override void Like() { }
            public override void Dislike() { }
            public override void Unlike() { }
            public override void UpdateSession() { }
            public override Task<bool> QueueStationWithName(string internalName, CancellationToken cancellationToken = default(CancellationToken)) => Task.FromResult(false);
        }

        private static MusicStateService Watch(Player player, List<string> calls)
        {
            var service = new MusicStateService
            {
                OnPlayingAsync = () => Add(calls, "playing"),
                OnPausedAsync = () => Add(calls, "paused"),
                OnStoppedAsync = () => Add(calls, "stopped"),
                OnReadyAsync = () => Add(calls, "ready"),
                OnLoadingAsync = () => Add(calls, "loading"),
            };
            // Waits synchronously for Init, so its work is done before Watch returns and the test
            // starts reporting states.
            service.Init(player).Wait();
            return service;
        }

        private static Task Add(List<string> calls, string call)
        {
            // Returns an already completed task, so each callback finishes as soon as it has
            // recorded its name.
            calls.Add(call);
            return Task.CompletedTask;
        }

        [Fact]
        public void EachPlayerStateReachesItsCallback()
        {
            var calls = new List<string>();
            var player = new Player();
            using (Watch(player, calls))
            {
                calls.Clear(); // the player's current state, reported on subscribing
                // The expected order in the assertion: WaitingForItem and Stalled both give
                // 'loading', ReadyToPlay gives 'ready', Playing gives 'playing', PausedTemporary
                // gives 'paused', and Unavailable (from Stop) gives 'stopped'.
                player.Report(AudioPlayerState.WaitingForItem); // as the Android player reports them
                player.Report(AudioPlayerState.ReadyToPlay);
                player.Play();
                player.Report(AudioPlayerState.PausedTemporary);
                player.Report(AudioPlayerState.Stalled);
                player.Stop();
            }

            Assert.Equal(new[] { "loading", "ready", "playing", "paused", "loading", "stopped" }, calls);
        }

        [Fact]
        public void APauseRequestedWhilePlayingPausesButNotWhenAlreadyStopped()
        {
            var calls = new List<string>();
            var player = new Player();
            using (Watch(player, calls))
            {
                // There is no Clear here, so the leading 'stopped' expected below is the state
                // reported on subscribing. Play gives 'playing', the first Pause gives 'paused',
                // Stop gives 'stopped', and the Pause after Stop adds nothing.
                player.Play();
                player.Pause();
                player.Stop();
                player.Pause();
            }

            Assert.Equal(new[] { "stopped", "playing", "paused", "stopped" }, calls);
        }
    }
}
