/*
 * Shared base for map markers. It holds the location, visibility and draggability, and forwards
 * each change to an abstract native update that subclasses implement. Icons can be given as bytes
 * or as a URL, and a URL is first downloaded through the local-machine Akavache blob cache.
 */
using System;
using System.Threading.Tasks;

using MvvmCross.Platform;
using MvvmCross.Platform.Core;

using fenreVio.Api.Google;
using fenreVio.Api.Util;

using Newtonsoft.Json;

using Shire.Core.Util;

using Akavache;
using System.Threading;

namespace Shire.Core.Maps
{
    public abstract class MarkerBase :
        MvxMainThreadDispatchingObject,
        IMarker
    {
        /// <summary>
        /// A fresh GUID string is made for each instance, so no two markers share an Id.
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Resolved when the object is constructed, so IBlobCacheService must already be registered
        /// with Mvx before any marker is created.
        /// </summary>
        protected readonly IBlobCache cache = Mvx.Resolve<IBlobCacheService>().LocalMachine;

        public abstract Task SetIcon(byte[] image, float xAnchor, float yAnchor);

        protected async Task<byte[]> GetIconBytes(string url)
        {
            return await ImageUtil.DownloadImageFromUrl(cache, url, false, default(CancellationToken));
        }

        public async Task SetIcon(string url, float xAnchor, float yAnchor)
        {
            byte[] b = null;

            // A null or empty URL skips the download and passes null bytes on, so implementations
            // of SetIcon(byte[]) must accept null.
            if (!String.IsNullOrEmpty(url))
            {
                b = await ImageUtil.DownloadImageFromUrl(cache, url, false, default(CancellationToken));
            }

            await SetIcon(b, xAnchor, yAnchor);
        }

        protected LatLng _location;
        public LatLng Location
        {
            get
            {
                return _location;
            }
            set
            {
                // Unlike IsVisible and IsDraggable, this setter always calls the native update,
                // even when the value is unchanged.
                _location = value;
                UpdateLocationNative();
            }
        }

        protected bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                UpdateVisibilityNative();
            }
        }

        protected bool _isDraggable;
        public bool IsDraggable
        {
            get
            {
                return _isDraggable;
            }
            set
            {
                if (_isDraggable == value)
                {
                    return;
                }

                _isDraggable = value;
                UpdateDraggabilityNative();
            }
        }

        protected abstract void UpdateLocationNative();

        protected abstract void UpdateVisibilityNative();

        protected abstract void UpdateDraggabilityNative();

        public abstract void RemoveMarkerNative();
    }
}
