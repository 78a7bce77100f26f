/*
 * Applies volume requests during a workout. On a strength mirror, the volume is scaled to 0–1, set
 * on the platform media volume right away, and completion is reported at once. On other devices
 * each request is queued and starts a background task. These tasks take turns on a one-slot
 * semaphore, and each one keeps only the newest queued value, clears the queue and applies that
 * value through the volume facade. WhenVolumeChangeCompleted emits after every task.
 * IsProcessingVolumeChanges stays true while a change is in progress and for processingTimeout
 * after the last one. Dispose cancels the token, clears the queue and disposes the subject and the
 * semaphore.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Facades;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Media.Services;
using Wolf.Core.Services.Platform;
using fenreVio.Logger;
using fenreVio.Mathematics;

namespace Wolf.Core.Services.WorkoutContainer
{
    public class InWorkoutSystemVolumeInteractor : IInWorkoutSystemVolumeInteractor, IDisposable
    {
        private readonly IVolumeFacade volumeFacade;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IDeviceInformation deviceInformation;
        private readonly IMediaSettings mediaSettings;
        private readonly IPlatformMediaVolumeService platformMediaVolumeService;
        /// <summary>
        /// Covers both the settle wait after each facade call and how long
        /// IsProcessingVolumeChanges stays true afterwards; 200 ms by default.
        /// </summary>
        private readonly TimeSpan processingTimeout;
        /// <summary>
        /// One slot, so only one task at a time drains the queue and calls the facade.
        /// </summary>
        private readonly SemaphoreSlim volumeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards the queue between callers that enqueue and the task that drains it.
        /// </summary>
        private readonly object queueLock = new object();
        private bool _isProcessingVolumeChanges;
        private Subject<bool> _whenVolumeChangeCompleted = new Subject<bool>();
        /// <summary>
        /// Set to the construction time, so IsProcessingVolumeChanges also reads true for the first
        /// processingTimeout.
        /// </summary>
        private DateTime lastVolumeChange = DateTime.UtcNow;
        private Queue<int> volumeChangeQueue = new Queue<int>();
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public IObservable<bool> WhenVolumeChangeCompleted => _whenVolumeChangeCompleted;

        public bool IsProcessingVolumeChanges
        {
            // With a 200 ms timeout and a last change 150 ms ago, this is true even when the flag
            // is false.
            get => _isProcessingVolumeChanges || DateTime.UtcNow - lastVolumeChange < processingTimeout;
            private set => _isProcessingVolumeChanges = value;
        }

        public InWorkoutSystemVolumeInteractor(ICurrentConsoleService currentConsoleService,
                                               IDeviceInformation deviceInformation,
                                               IMediaSettings mediaSettings,
                                               IPlatformMediaVolumeService platformMediaVolumeService = null,
                                               IVolumeFacade volumeFacade = null,
                                               long processingTimeoutMs = 200)
        {
            this.volumeFacade = volumeFacade;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;
            this.mediaSettings = mediaSettings;
            this.platformMediaVolumeService = platformMediaVolumeService;
            processingTimeout = TimeSpan.FromMilliseconds(processingTimeoutMs);

            // Seeds the strength mirror's media settings from the current platform volume, when
            // the service is present and reports a value.
            var platformVolume = platformMediaVolumeService?.GetPlatformMediaVolume();
            if (platformVolume != null && deviceInformation.IsStrengthMirror)
            {
                mediaSettings.UpdateStrengthMirrorSystemVolume(platformVolume.Value, true);
            }
        }

        public void SetConsoleVolume(int volume)
        {
            if (deviceInformation.IsStrengthMirror)
            {
                // Console volume runs from 0 to 100: 75 becomes 0.75, 150 clamps to 1 and -5
                // clamps to 0.
                var normalizedVolume = MathUtils.Clamp(volume / 100.0f, 0, 1);
                platformMediaVolumeService?.SetPlatformMediaVolume(normalizedVolume);
                mediaSettings.UpdateStrengthMirrorSystemVolume(normalizedVolume, true);
                _whenVolumeChangeCompleted?.OnNext(true);
                return;
            }

            lock (queueLock)
            {
                volumeChangeQueue.Enqueue(volume);
            }
            // Each call starts its own task, so several tasks may queue on the semaphore; tasks
            // that run after the queue has been drained find it empty.
            Task.Run(ProcessVolumeQueue);
        }

        private async Task ProcessVolumeQueue()
        {
            var completedSuccessfully = false;

            try
            {
                await volumeLock.WaitAsync();
                // If Dispose cancelled the token, this throws OperationCanceledException, which
                // the general handler logs.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                
                //When we are processing the queue, we only really care about the last value.
                if (volumeChangeQueue?.Count == 0)
                {
                    // Returning here leaves completedSuccessfully false, so a task that found the
                    // queue already drained emits false.
                    return;
                }

                IsProcessingVolumeChanges = true;
                int? newVolume;
                lock (queueLock)
                {
                    // Only the newest request matters: a queue of 30, 40 and 60 applies 60 and
                    // drops the others.
                    newVolume = volumeChangeQueue?.LastOrDefault();
                    volumeChangeQueue?.Clear();
                }

                // Null only when Dispose has already set the queue to null.
                if (newVolume != null)
                {
                    await SetConsoleVolumeAsync(newVolume.Value);
                    
                }

                completedSuccessfully = true;
            }
            catch (ObjectDisposedException)
            {
                // Volume lock was disposed before we could use it.
                // No Event to log
            }
            catch (Exception ex)
            {
                Log.Error("FitPro", "InWorkoutSystemVolumeInteractor - Unable to process volume queue", ex);
            }
            finally
            {
                // The lock is released and lastVolumeChange stamped before the completion result
                // goes out.
                ReleaseLock();
                _whenVolumeChangeCompleted?.OnNext(completedSuccessfully);
            }
        }

        private async Task SetConsoleVolumeAsync(int volume)
        {
            try
            {
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                
                if (volumeFacade != null)
                {
                    await volumeFacade.SetVolumeAsync(volume);
                    // It takes the system some time to actually apply it, so we need to wait until the processing timeout to release the lock
                    await Task.Delay(processingTimeout);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns quietly, and the caller then reports the task as
                // successful.
                return;
            }
            catch (ObjectDisposedException)
            {
                // Dependency was disposed. Shutting down, we don't need to log base on previous behavior.
            }
            catch (Exception ex)
            {
                Log.Error("FitPro", "InWorkoutSystemVolumeInteractor - Unable to set system volume", ex);
                // Rethrowing makes ProcessVolumeQueue log the error again and emit false.
                throw;
            }
            finally
            {
                lastVolumeChange = DateTime.UtcNow;
            }
        }

        private void ReleaseLock()
        {
            try
            {
                lastVolumeChange = DateTime.UtcNow;
                // The flag is cleared only if no new request arrived meanwhile; otherwise it stays
                // true until a later task drains the queue.
                if (volumeChangeQueue?.Count == 0)
                {
                    IsProcessingVolumeChanges = false;
                }

                // Releasing a disposed semaphore throws ObjectDisposedException, which is caught
                // below.
                volumeLock?.Release();
            }
            catch (ObjectDisposedException)
            {
                // Volume lock was disposed before we could use it.
                // No Event to log
            }
        }

        public void Dispose()
        {
            try
            {
                _whenVolumeChangeCompleted?.Dispose();
                // Nulling the subject turns the ?.OnNext calls in tasks still running into no-ops.
                _whenVolumeChangeCompleted = null;

                // The token is cancelled before the semaphore is disposed, so tasks already past
                // WaitAsync stop at their next cancellation check.
                cancellationTokenSource?.Cancel();
                volumeChangeQueue?.Clear();
                volumeChangeQueue = null;
                volumeLock?.Dispose();
            }
            catch (Exception e)
            {
                Log.Trace("FitPro", "InWorkoutSystemVolumeInteractor - Unable to dispose fully", e);
            }
        }
    }
}
