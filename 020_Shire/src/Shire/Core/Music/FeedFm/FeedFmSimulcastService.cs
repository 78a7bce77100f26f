/*
 * Provides a base for a simulcast music service. Subclasses implement connecting, disconnecting,
 * volume and the active track, and report play starts, state changes, errors and progress by
 * pushing values into the protected subjects. Callers read those subjects only as observables. The
 * constructor reports availability to a supplied observer the first time the state becomes
 * Available. Dispose completes the lifecycle by disposing and clearing all four subjects.
 */
using fenreVio.Logger;
using Pelrenia.Core.Util;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Shire.Core.Music.FeedFm
{
	public abstract class FeedFmSimulcastService : IFeedFmSimulcastService, IDisposable
	{
		#region Private Fields

		const string LogTag = "FeedFmSimulcastService";
		protected bool isDisposed;

		#endregion

		#region Lifecycle

		/// <summary>
		/// Field initializers have already run here, so the state subject exists. The filter skips
		/// the replayed Uninitialized value, and FirstAsync ends the subscription after the first
		/// Available. The observer therefore gets true at most once, and never if Available is
		/// never pushed.
		/// </summary>
		protected FeedFmSimulcastService(IObserver<bool> availabilityObserver)
		{
			WhenSimulcastStateChanged.FirstAsync(x => x == MusicState.Available)
			                         .SubscribeWithErrorLogging(simulcastState =>
			                         {
				                         Log.Info(LogTag,
				                                  $"FeedFM simulcast initial SimulcastState set to {simulcastState}");
				                         availabilityObserver.OnNext(true);
			                         });
		}

		protected Subject<AudioTrack> simulcastPlayStarted = new Subject<AudioTrack>();
		/// <summary>
		/// A BehaviorSubject replays its current value to each new subscriber and holds the value
		/// that ActiveState reads. It reads Uninitialized until a subclass pushes a state.
		/// </summary>
		protected BehaviorSubject<MusicState> simulcastStateChanged = new BehaviorSubject<MusicState>(MusicState.Uninitialized);
		protected Subject<Exception> simulcastErrorOccurred = new Subject<Exception>();
		protected Subject<double> simulcastProgressUpdated = new Subject<double>();

		#endregion

		#region IFeedFmSimulcastService implementation

		public abstract void Connect();
		public abstract void Disconnect();
		public MusicState ActiveState => simulcastStateChanged.Value;
		public abstract AudioTrack ActiveTrack { get; }
		public abstract void SetVolume(float volume);
		public IObservable<AudioTrack> WhenSimulcastPlayStarted => simulcastPlayStarted;
		public IObservable<MusicState> WhenSimulcastStateChanged => simulcastStateChanged;
		public IObservable<Exception> WhenSimulcastErrorOccurred => simulcastErrorOccurred;
		public IObservable<double> WhenSimulcastProgressUpdated => simulcastProgressUpdated;

		#endregion

		#region IDisposable Support

		/// <summary>
		/// Repeated calls do nothing because of the isDisposed guard. The subjects are disposed and
		/// set to null only when disposing is true, but the object is marked disposed in both
		/// cases.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (isDisposed)
			{
				return;
			}

			if (disposing)
			{
				simulcastPlayStarted?.Dispose();
				simulcastPlayStarted = null;

				simulcastStateChanged?.Dispose();
				simulcastStateChanged = null;

				simulcastErrorOccurred?.Dispose();
				simulcastErrorOccurred = null;

				simulcastProgressUpdated?.Dispose();
				simulcastProgressUpdated = null;
			}

			isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
