/*
 * Declares a bindable, disposable position for one user: second, meter, user id and a map
 * coordinate.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate
{
    using MvvmCross.Core.ViewModels;
    using fenreVio.Api.Google;
    using System;

    public interface IUserPositionUpdate : IMvxNotifyPropertyChanged, IDisposable
    {
        double Second { get; }

        double Meter { get; }

        string UserId { get; }

        LatLng Location { get; }
    }
}
