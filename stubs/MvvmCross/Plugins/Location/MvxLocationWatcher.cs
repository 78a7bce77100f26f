// Stand-in for MvvmCross 5.x MvvmCross.Plugins.Location: the location watcher (IMvxLocationWatcher, and the
// MvxLocationWatcher base the platform's location plugin builds on), options, locations and errors.
using System;

namespace MvvmCross.Plugins.Location
{
    /// <summary>
    /// Empty in this stub, so PlatformSpecificStart gets no settings; the library's options carry
    /// accuracy, update interval and movement threshold settings.
    /// </summary>
    public class MvxLocationOptions
    {
    }

    /// <summary>
    /// Only latitude and longitude are kept here; the library's coordinates also carry accuracy,
    /// altitude, heading and speed.
    /// </summary>
    public class MvxCoordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxGeoLocation()
        {
            Coordinates = new MvxCoordinates();
        }

        public MvxCoordinates Coordinates { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public enum MvxLocationErrorCode
    {
        ServiceUnavailable,
        PermissionDenied,
        PositionUnavailable
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code)
        {
            Code = code;
        }

        public MvxLocationErrorCode Code { get; private set; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);

        void Stop();

        bool Started { get; }
    }

    /// <summary>Keeps the callbacks of a started watch; the platform part starts and stops the updates.</summary>
    public abstract class MvxLocationWatcher : IMvxLocationWatcher
    {
        private Action<MvxGeoLocation> locationCallback;
        private Action<MvxLocationError> errorCallback;

        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            lock (this)
            {
                if (Started)
                    throw new InvalidOperationException("The location watcher is already started");
                locationCallback = success;
                errorCallback = error;
                PlatformSpecificStart(options);
                Started = true;
            }
        }

        public void Stop()
        {
            lock (this)
            {
                locationCallback = null;
                errorCallback = null;
                if (!Started)
                    return;
                PlatformSpecificStop();
                Started = false;
            }
        }

        public bool Started { get; private set; }

        protected abstract void PlatformSpecificStart(MvxLocationOptions options);

        protected abstract void PlatformSpecificStop();

        protected virtual void SendLocation(MvxGeoLocation location)
        {
            locationCallback?.Invoke(location);
        }

        protected void SendError(MvxLocationErrorCode code)
        {
            errorCallback?.Invoke(new MvxLocationError(code));
        }
    }
}
