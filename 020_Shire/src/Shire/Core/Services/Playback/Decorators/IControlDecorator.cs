/*
 * A disposable decorator applied to a workout control, with an Enabled switch and MvvmCross
 * property-change notification so that bound views see its changes.
 */
using System;
using System.ComponentModel;
using static fenreVio.Api.DataObjects.Workout;
using static fenreVio.Api.DataObjects.Workout.Control;
using MvvmCross.Core.ViewModels;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback.Decorators
{
    public interface IControlDecorator : IDisposable, IMvxNotifyPropertyChanged, INotifyPropertyChanged
    {
        bool Enabled { get; set; }

        void Decorate(Control control);
    }
}
