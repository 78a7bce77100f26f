/*
 * Holds a user's id, location, distance and time for a workout, and tracks whether the console is
 * running. Location, Meter and Second notify bindings only on meaningful change: Meter and Second
 * ignore differences within 0.001. The constructor subscribes to console state changes and then
 * calls the subclass's SubscribeForDistanceTimeChange. Reaching a completed, ready or manual state
 * disposes the subscriptions, including updateSub, which this base never assigns.
 */
using System;
using fenreVio.Api.Google;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using Shire.Core.FitPro.Console;
using System.Reactive.Linq;
using fenreVio.Logger;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;


namespace Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate
{
    public abstract class UserPostionUpdateBase : MvxNotifyPropertyChanged, IUserPositionUpdate
    {
        private const string nullUserId = "non-logged-in-user-id";
        protected IWorkoutContainer workoutContainer;
        protected IDisposable inRunningModeSub, notInRunningModeSub, workoutCompletedSub, updateSub;
        protected bool isInRunningMode;
        public string UserId { get; protected set; }

        private LatLng _location = new LatLng();
        public LatLng Location
        {
            get { return _location; }
            protected set
            {

                // Once a location is known, moves of 1 or less by GetDistanceTo are ignored; the
                // first value that replaces the unknown default is always stored.
                if (!_location.IsUnknown && _location.GetDistanceTo(value) <= 1)
                    return;

                _location = value;
                RaisePropertyChanged(() => Location);
            }
        }

        private double _meter;
        public double Meter
        {
	        get { return _meter; }
	        protected set
	        {
		        if (Precision.AlmostEqual(value, _meter, .001))
			        return;
		        
		        _meter = value;
		        RaisePropertyChanged(() => Meter);
	        }
        }

        private double _second;
        public double Second { get { return _second; } protected set { if (Precision.AlmostEqual(value, _second, .001)) return; _second = value; RaisePropertyChanged(() => Second); } }
	    
        protected UserPostionUpdateBase(IWorkoutContainer workoutContainer, string userId)
        {
            this.workoutContainer = workoutContainer;
            // A null or empty user id is replaced by the fixed placeholder id, so UserId is never
            // empty.
            UserId = String.IsNullOrEmpty(userId) ? nullUserId : userId;
            // Needs a non-null container and console. The two state subscriptions keep
            // isInRunningMode matching the latest state.
            inRunningModeSub = workoutContainer.Console.WhenStateChanged.Where(x=>x.Current == ConsoleState.RUNNING).Subscribe(x =>
            {
                isInRunningMode = true;
            });
            notInRunningModeSub = workoutContainer.Console.WhenStateChanged.Where(x=>x.Current != ConsoleState.RUNNING).Subscribe(x =>
            {
                isInRunningMode = false;
            });
            workoutCompletedSub = workoutContainer.Console.WhenStateChanged.Where(x => x.Current == ConsoleState.COMPLETED || x.Current == ConsoleState.READY || x.Current == ConsoleState.MANUAL).Subscribe(x =>
            {
                Dispose();
            });
            
            // Runs the subclass override before the derived constructor body, so the override must
            // not rely on derived fields.
            SubscribeForDistanceTimeChange();
        }

        protected abstract void SubscribeForDistanceTimeChange();
        
        public void Dispose()
        {
            inRunningModeSub?.Dispose();
            notInRunningModeSub?.Dispose();
            workoutCompletedSub?.Dispose();
            updateSub?.Dispose();
        }

	    
    }
}
