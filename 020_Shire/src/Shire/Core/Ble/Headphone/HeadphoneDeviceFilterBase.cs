/*
 * Base filter that decides which discovered devices count as headphones. A device passes only if
 * it is non-null, has a non-blank name and the subclass's IsAudioDevice accepts it. The concrete
 * filter's type name is captured once for trace logging.
 */
using fenreVio.Logger;
using Shire.Core.Util;
using Shire.Core.Util.Hardware;
using MvvmCross.Platform;

namespace Shire.Core.Ble.Headphone
{
    public abstract class HeadphoneDeviceFilterBase
    {
        private readonly string filterName;

        protected abstract bool IsAudioDevice(IHeadphone headphone);

        protected HeadphoneDeviceFilterBase()
        {
            filterName = GetType().Name;
        }

        public virtual bool IsDeviceValid(IHeadphone device)
        {
            if (device == null)
            {
                Log.Error("Headphone", "IsDeviceValid got null");
                return false;
            }

            if (!IsNameValid(device))
            {
                Log.Warn("Headphone", $"IsDeviceValid got bad name for {device}");
                return false;
            }

            if (!IsAudioDevice(device))
            {
                return false;
            }

            Log.Trace("Headphone", $"{GetType().Name}: Found {device} using {filterName}");
            return true;
        }

        private static bool IsNameValid(IHeadphone headphone)
        {
            return !string.IsNullOrWhiteSpace(headphone.Name);
        }

        /// <summary>
        /// Resolves IClubService from the MvvmCross container. The result is true only when the
        /// service resolves and its IsCurrentConsoleClub is false; an unresolved or null service
        /// gives false.
        /// </summary>
        protected bool IsAudioVideoLoudspeakerValid()
        {
            if (Mvx.TryResolve(out IClubService service))
            {
                return service?.IsCurrentConsoleClub == false;
            }

            return false;
        }
    }
}
