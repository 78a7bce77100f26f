/*
 * Contract for scheduling an application restart after a given delay.
 */
using System;

namespace Wolf.Android.Util
{
    public interface IApplicationRestarter
    {
        void ScheduleToRestart(TimeSpan wait);
    }
}
