/*
 * A workout placed on a calendar date, with a bindable state that views can observe and change.
 */
using System;
using MvvmCross.FieldBinding;
using Wolf.Core.DisplayModels;

namespace Wolf.Core.Models
{
    public class CalendarWorkoutModel
    {
        public WorkoutDisplayModel Model { get; set; }
        public string ActivityLogId { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// Wrapped in a notifying field so bound views update when Value changes; the constructor
        /// sets its first value.
        /// </summary>
        public readonly INC<EventState> State = new NC<EventState>();

        public CalendarWorkoutModel(EventState state)
        {
            State.Value = state;
        }

        public enum EventState
        {
            Completed,
            Scheduled,
            Selected,
            Unselected,
        }
    }
}
