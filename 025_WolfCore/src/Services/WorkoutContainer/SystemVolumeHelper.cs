using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Console;
using fenreVio.Mathematics;
using fenreVio.Logger;

namespace Wolf.Core.Services.WorkoutContainer
{
    /// <summary>
    /// Mapping a console volume to override console's stock system volume values if needed.
    /// We can't reliablly say that volumes will match up if someone is using a central volume control
    /// without us or if they are overriding the value in some secondary way, but this approach
    /// will attempt to mitigate it. After we do that we can use <see cref="InWorkoutSystemVolumeInteractor"/>
    /// </summary>
    public static class SystemVolumeHelper
    {
        /// <summary>
        /// Volumes move in steps of ten, and smaller differences are ignored.
        /// </summary>
        public const int MinSystemVolumeChange = 10;

        /// <summary>
        /// Gets a expected system volume 10% in scope between the 0-100 of the console.
        /// </summary>
        public static int MapVolume(float volume)
        {
            // We only want to round to ten percent because the system may not support it
            // exactly on all platforms, if any.
            return MathUtils.RoundToNearest(volume * 100, MinSystemVolumeChange);
        }

        /// <summary>
        /// Returns false when the rounded console volume already lies within ten of the mapped
        /// volume, unless force is set. True only means a change was requested; it may not happen
        /// if no workout container exists.
        /// </summary>
        public static bool UpdateVolumeLevel(ICurrentConsoleService currentConsoleService,
                                             IDeviceInformation deviceInformation,
                                             IWorkoutSettings workoutSettings,
                                             int mappedVolume,
                                             bool force = false)
        {
            // Built-in devices read the physical console, others read the connected console.
            var console = deviceInformation.IsBuiltIn ? currentConsoleService.PhysicalConsole : currentConsoleService.Console;
            // For example, a console at 47 rounds to 50, so a mapped volume of 50 causes no
            // change.
            var consoleVolume = MathUtils.RoundToNearest(console.LatestBasicInfo.Volume, MinSystemVolumeChange);

            if (System.Math.Abs(mappedVolume - consoleVolume) < MinSystemVolumeChange && !force)
            {
                return false;
            }

            if (workoutSettings != null)
            {
                workoutSettings.WorkoutContainer?.InWorkoutSystemVolumeInteractor?.SetConsoleVolume(mappedVolume);
            }

            return true;
        }
    }
}
