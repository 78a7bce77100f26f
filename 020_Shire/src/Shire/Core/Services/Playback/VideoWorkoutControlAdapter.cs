/*
 * Drives the workout controls from the video's playback position, in seconds, whenever a
 * pre-buffered player can be resolved, and otherwise defers to the base adapter's target
 * subscriber. Each position the player emits is stored, applied to the controls, then published to
 * listeners of the target metric.
 */
using System;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.FitPro.Console;
using fenreVio.Video;
using MvvmCross.Platform;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Api.DataObjects;
using Shire.Core.Hollywood;

namespace Shire.Core.Services.Playback
{
    public class VideoWorkoutControlAdapter : ControlAdapter
    {
        ICombinedAudioVideoPlayer _combinedAudioVideoPlayer;
        /// <summary>
        /// Resolved lazily through Mvx on first use and cached once non-null; while the service is
        /// unregistered or returns no player, each access tries again.
        /// </summary>
        ICombinedAudioVideoPlayer combinedAudioVideoPlayer {
            get {
                IVideoService videoService;
                if (_combinedAudioVideoPlayer == null && Mvx.TryResolve<IVideoService> (out videoService))
                    _combinedAudioVideoPlayer = videoService.PreBufferedVideoPlayer;
                return _combinedAudioVideoPlayer;
            }
        }

        public VideoWorkoutControlAdapter(
            List<Control> controls,
            FenreVioProConsole console,
            List<IControlDecorator> decorators,
            IObservable<bool> whenIsLoadingChanged = null):base(TargetType.Unset, controls, console, decorators, whenIsLoadingChanged)
        {
        }

        protected override IDisposable CreateTargetSubscriber(TargetType target)
        {
            if(combinedAudioVideoPlayer == null) {
                Log.Trace ("Video", string.Format ("Falling back onto base target subscriber for {0}", nameof (VideoWorkoutControlAdapter)));
                // Taken when no player resolves, so the adapter then follows the base target
                // source for the given target.
                return base.CreateTargetSubscriber(target);
            }
            // The order is fixed per tick: latestTargetValue is set, the controls are updated with
            // it, and only then is it pushed on _whenTargetMetricChanged. Disposing the returned
            // subscription stops all three.
            return combinedAudioVideoPlayer.WhenVideoPositionSecondsChanged.Subscribe(current =>
            {
                latestTargetValue = current;
                UpdateControls(current, null, true);
                _whenTargetMetricChanged.OnNext(current);
            });
        }
    }
}
