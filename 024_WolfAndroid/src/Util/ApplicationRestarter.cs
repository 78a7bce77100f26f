/*
 * Schedules the app to be relaunched through an alarm and can also kill the current process.
 * ScheduleToRestart sets a wakeup alarm on elapsed real time that broadcasts to
 * ApplicationRestartReceiver, which starts SplashScreen as a new task. ScheduleToRestartAndKillApp
 * clears WaitingToRestart, schedules the alarm and then kills the process. RestartAppIfWaiting
 * does the same with zero delay, but only when the flag is set.
 */
using Android.App;
using Android.Content;
using Android.OS;
using fenreVio.Logger;
using System;
using Wolf.Core.Services;
using Xamarin.Essentials;
using static Shire.Core.LogTags;

namespace Wolf.Android.Util
{
    public class ApplicationRestarter : IApplicationRestarter
    {
        public bool WaitingToRestart { get; set; }
        public void ScheduleToRestart(TimeSpan wait)
        {
            Log.Trace(nameof(DeviceAdmin), "Scheduling app to reawake in " + wait);

            // Elapsed real time also counts sleep; for a 5 second wait, the alarm fires 5000 ms
            // after the current reading.
            long triggerAt = SystemClock.ElapsedRealtime() + (long)wait.TotalMilliseconds;
            AlarmManager mgr = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            Intent intent = new Intent(Application.Context, typeof(ApplicationRestartReceiver));
            PendingIntent app = PendingIntent.GetBroadcast(Application.Context, 0, intent, 0);

            mgr.Set(AlarmType.ElapsedRealtimeWakeup, triggerAt, app);
        }

        // It may not always make sense to do an immediate kill and restart.          
        public void ScheduleToRestartAndKillApp(TimeSpan wait)
        {
            WaitingToRestart = false;
            ScheduleToRestart(wait);
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }

        public void RestartAppIfWaiting()
        {
            if (!WaitingToRestart)
            {
                return;
            }
            Log.Trace(nameof(DeviceAdmin), "App waiting to restart, scheduling restart and killing now...");
            ScheduleToRestartAndKillApp(TimeSpan.Zero);
        }
    }

    [BroadcastReceiver]
    public class ApplicationRestartReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var i = new Intent(context.ApplicationContext, typeof(Views.SplashScreen));
            // NewTask is required because the receiver starts an activity from a non-activity
            // context.
            i.SetFlags(ActivityFlags.NewTask);
            context.StartActivity(i);
        }
    }
}
