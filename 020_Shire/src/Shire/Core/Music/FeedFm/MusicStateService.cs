/*
 * Turns an audio service's player-state and pause notifications into calls to five optional async
 * callbacks. Init subscribes to both streams. Each player state becomes a MusicState, is stored as
 * lastState, and is dispatched to one callback by group. Pause notifications use lastState to
 * decide whether to report a pause. HandleAudioServiceActiveState lets a caller poll the current
 * state and dispatch it in the same way.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using Polly;

namespace Shire.Core.Music.FeedFm
{
	public class MusicStateService : IMusicStateService, IDisposable
	{
		private MusicState lastState = MusicState.Uninitialized;

		private IAudioService feedFm;
		private IDisposable feedFmServiceStateChanged;
		private IDisposable feedFmServicePauseStateChanged;
		private const int RetryCount = 5;
		private const int RetryDelayMillis = 200;

		public async Task Init(IAudioService audioService)
		{
			feedFm = audioService;

			// The earlier subscription is disposed before the new one replaces it, so calling Init
			// again does not deliver each change twice. A null service or stream leaves the
			// subscription null.
			feedFmServiceStateChanged?.Dispose();
			feedFmServiceStateChanged = feedFm?.WhenPlayerStateChanged?.Select(FeedFmExtensions.ToMusicState).SubscribeAsyncWithErrorLogging(
				HandleAudioServiceStateChanges);

			feedFmServicePauseStateChanged?.Dispose();
			feedFmServicePauseStateChanged = feedFm?.WhenPauseStateChanged?.SubscribeAsyncWithErrorLogging(
				HandlePauseStateChanges);
		}

		public async Task HandleAudioServiceActiveState()
		{
			// WaitAndRetry is synchronous, so failures block the calling thread. With 5 retries at
			// 200 ms, that means up to 6 attempts and about 1 second of waiting. ExecuteAndCapture
			// returns the failure instead of throwing.
			PolicyResult<MusicState> result = Policy.Handle<Exception>()
			                                        .WaitAndRetry(RetryCount, i => TimeSpan.FromMilliseconds(RetryDelayMillis))
			                                        .ExecuteAndCapture(RetrieveFeedFmState);

			// If every attempt fails, for example when feedFm is null, the state falls back to
			// Uninitialized, and the switch below maps that to OnStoppedAsync.
			var feedFmState = result.Outcome ==
			                  OutcomeType.Successful ? result.Result : MusicState.Uninitialized;
			await HandleAudioServiceStateChanges(feedFmState);
		}

		private MusicState RetrieveFeedFmState()
		{
			return feedFm.ActiveState.ToMusicState();
		}

		#region Service notifications

		private async Task HandlePauseStateChanges(PauseMusicType pauseMusicType)
		{
			// The pause type is not used. A pause is reported only if the last known state was
			// active. For example, after a Stopped state a pause notification does nothing.
			var stateToCheck = lastState;
			if (stateToCheck == MusicState.Playing ||
			    stateToCheck == MusicState.Loading ||
			    stateToCheck == MusicState.Waiting ||
			    stateToCheck == MusicState.Stalled ||
			    stateToCheck == MusicState.Ready)
				await (OnPausedAsync?.Invoke() ?? Task.CompletedTask);
		}

		private async Task HandleAudioServiceStateChanges(MusicState state)
		{
			// lastState is saved before the callback runs, so pause notifications that arrive
			// while the callback is pending see the new state.
			lastState = state;
			switch (state)
			{
				case MusicState.Stopped:
					// An unset callback becomes a completed task, so every case can be awaited
					// without a null check.
					await (OnStoppedAsync?.Invoke() ?? Task.CompletedTask);
					break;
				case MusicState.PausedManually:
				case MusicState.PausedForMusicRegion:
				case MusicState.PausedByHeadphoneRemoval:
				case MusicState.PausedDisabled:
					await (OnPausedAsync?.Invoke() ?? Task.CompletedTask);
					break;
				case MusicState.Playing:
					await (OnPlayingAsync?.Invoke() ?? Task.CompletedTask);
					break;
				case MusicState.Ready:
					await (OnReadyAsync?.Invoke() ?? Task.CompletedTask);
					break;
				case MusicState.Loading:
				case MusicState.Stalled:
				case MusicState.Waiting:
					await (OnLoadingAsync?.Invoke() ?? Task.CompletedTask);
					break;
				case MusicState.Off:
				case MusicState.Unavailable:
				case MusicState.Available:
				case MusicState.Uninitialized:
					await (OnStoppedAsync?.Invoke() ?? Task.CompletedTask);
					break;
			}
		}

		#endregion

		#region Callbacks

		public Func<Task> OnPlayingAsync { get; set; }
		public Func<Task> OnPausedAsync { get; set; }
		public Func<Task> OnStoppedAsync { get; set; }
		public Func<Task> OnReadyAsync { get; set; }
		public Func<Task> OnLoadingAsync { get; set; }

		#endregion

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// No disposed flag is kept. Repeated calls are harmless because each subscription is set
		/// to null after it is disposed.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				feedFmServiceStateChanged?.Dispose();
				feedFmServiceStateChanged = null;

				feedFmServicePauseStateChanged?.Dispose();
				feedFmServicePauseStateChanged = null;
			}
		}
	}
}
