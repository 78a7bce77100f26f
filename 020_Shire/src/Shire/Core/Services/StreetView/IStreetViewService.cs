/*
 * Loads street-view images for a distance in meters at full or metered quality. It publishes three
 * streams: available images, missing images and load errors. Initialize runs asynchronously, and
 * Active can be toggled; disposable.
 */
using System;
using System.Threading.Tasks;

namespace Shire.Core.Services.StreetView
{

    public interface IStreetViewService : IDisposable
    {
        IObservable<Exception> WhenErrorOccurredLoadingImage { get; }

        IObservable<StreetViewImageUpdate> WhenImageAvailableAtCurrentDistance { get; }

        IObservable<bool> WhenImageNotAvailableAtCurrentDistance { get; }

        bool Active { get; set; }

        Task<byte[]> GetImageForDistance(double meters, QualityMode qualityMode);

        Task Initialize();
    }
}
