/*
 * An observable list of one calendar day's workouts, tagged with that day's Date.
 */
using System;
using System.Collections.ObjectModel;

namespace Wolf.Core.Models
{
    public class CalendarDayModel : ObservableCollection<CalendarWorkoutModel>
    {
        public DateTime Date;
    }
}
