/*
 * Tracks whether a connection is initialized and exposes two Rx subjects. A subclass setting
 * Initialized logs the value and publishes it to WhenInitialized, and subclasses push received
 * bytes through whenValueUpdated.
 */
using System;
using System.Reactive.Subjects;
using fenreVio.Logger;

namespace Shire.Core.FitPro.Connection
{
    public class BaseConnection
    {
        public IObservable<byte[]> WhenValueUpdated { get { return whenValueUpdated; } }
        public IObservable<bool> WhenInitialized { get { return whenInitialized; } }

        public bool Initialized
        {
            get { return _initialized; }
            protected set
            {
                _initialized = value;
                Log.Trace("Connection", $"Connection initialized: {value}");
                // This publishes on every assignment, including a repeat of the value already
                // held.
                whenInitialized.OnNext(_initialized);
            }
        }
        bool _initialized = false;
        protected readonly Subject<byte[]> whenValueUpdated = new Subject<byte[]>();
        protected readonly Subject<bool> whenInitialized = new Subject<bool>();
    }
}
