// Stand-in for Android's activity manager (no Android here): it makes the application object, keeps the
// app's activity stack and drives each activity through its lifecycle as the system does when the app starts
// an activity, finishes one or the user presses Back; it runs the services the app starts (created once,
// a start command each start, destroyed when stopped). Fragments follow their activity (the Android stand-in
// moves them), dialogs are the Android stand-in's shown dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace AndroidHost
{
    sealed class ActivityManager
    {
        /// <summary>An activity on the stack, with who started it for a result.</summary>
        sealed class Record
        {
            public Activity Activity;
            public Record Caller;
            public int RequestCode = -1;
            public bool Started;
            public bool Resumed;
            public bool Ran; // started once: the next start is a restart
        }

        readonly List<Record> stack = new List<Record>();
        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        int startId;
        readonly Handler main = new Handler(Looper.MainLooper);

        public Application Application { get; private set; }

        /// <summary>The activity the user sees, or null.</summary>
        public Activity Top => stack.Count == 0 ? null : stack[stack.Count - 1].Activity;

        public IEnumerable<Activity> Activities => stack.Select(r => r.Activity);

        public ActivityManager()
        {
            HostEnvironment.StartActivityHandler = (caller, intent, requestCode) =>
            {
                // as Android: an intent no activity of the app takes (no other app is installed here) is refused at once
                var type = HostEnvironment.GetComponentType(intent);
                if (type == null || !typeof(Activity).IsAssignableFrom(type))
                {
                    if (Eru.StartActivity(intent))
                        return;
                    // Android's own Settings app takes its screens' actions (Wi-Fi, Bluetooth, all settings)
                    if (intent.Action?.StartsWith("android.settings.") == true)
                    {
                        Program.Say($"system settings shown ({intent.Action})");
                        return;
                    }
                    Program.Say($"no activity here for the intent (action {intent.Action ?? "none"}, data {intent.DataString ?? "none"})");
                    throw new ActivityNotFoundException($"No Activity found to handle Intent {{ act={intent.Action} dat={intent.DataString} }}");
                }
                main.Post(() => Start(caller, intent, requestCode));
            };
            HostEnvironment.FinishHandler = activity => main.Post(() => Finish(activity));
            HostEnvironment.StartServiceHandler = (caller, intent) => main.Post(() => StartService(intent));
            HostEnvironment.StopServiceHandler = (caller, intent) => main.Post(() => StopService(intent));
        }

        void StartService(Intent intent)
        {
            var type = HostEnvironment.GetComponentType(intent);
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                Program.Say($"no service here for the intent (action {intent.Action ?? "none"})");
                return;
            }
            if (!services.TryGetValue(type, out var service))
            {
                services[type] = service = (Service)Activator.CreateInstance(type);
                Program.Say($"service {type.FullName} created");
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, ++startId);
        }

        void StopService(Intent intent)
        {
            var type = HostEnvironment.GetComponentType(intent);
            if (type != null && services.Remove(type, out var service))
            {
                service.OnDestroy();
                Program.Say($"service {type.FullName} destroyed");
            }
        }

        /// <summary>The app's [Application] class (Android's own Application when it names none), made and created.</summary>
        public void CreateApplication(Assembly app)
        {
            var type = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false));
            Program.Say($"application {(type ?? typeof(Application)).FullName}");
            if (type != null)
                Application = HostEnvironment.CreateApplication(type);
            else
            {
                Application = new Application();
                Application.Context = Application;
                Application.OnCreate();
            }
            // the receivers its manifest declares with an intent filter take the broadcasts it names, as Android gives them
            // (the locale changed by the system: LocaleChangedReceiver)
            foreach (var receiver in app.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.IsDefined(typeof(BroadcastReceiverAttribute), false)))
                foreach (var filter in receiver.GetCustomAttributes<IntentFilterAttribute>(false))
                {
                    var intentFilter = new IntentFilter();
                    foreach (var action in filter.Actions)
                        intentFilter.AddAction(action);
                    Application.RegisterReceiver((BroadcastReceiver)Activator.CreateInstance(receiver), intentFilter);
                }
        }

        /// <summary>The activity whose [Activity] has MainLauncher = true, or null.</summary>
        public static Type FindLauncher(Assembly app)
            => app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);

        /// <summary>Starts the launcher activity as the home screen does: action MAIN, category LAUNCHER, a new task.</summary>
        public void Launch(Type launcher)
        {
            var intent = new Intent(Application, launcher).SetAction("android.intent.action.MAIN").AddCategory("android.intent.category.LAUNCHER").AddFlags(ActivityFlags.NewTask);
            Start(Application, intent, -1);
        }

        static ActivityAttribute Manifest(Activity activity) => activity.GetType().GetCustomAttribute<ActivityAttribute>(false);

        static bool NoHistory(Activity activity) => Manifest(activity)?.NoHistory == true;

        void Start(Context caller, Intent intent, int requestCode)
        {
            var type = HostEnvironment.GetComponentType(intent);
            var flags = intent.Flags;
            var launchMode = type.GetCustomAttribute<ActivityAttribute>(false)?.LaunchMode ?? default; // default: standard
            var existing = stack.LastOrDefault(r => r.Activity.GetType() == type);

            List<Record> cleared = null;
            if ((flags & ActivityFlags.NewTask) != 0 && (flags & ActivityFlags.ClearTask) != 0)
            {
                // the task is emptied: every activity in it finishes, as Android orders it: the top one pauses, the
                // new one comes to the front, then they stop and are destroyed (the app never is at the home screen)
                cleared = stack.ToList();
                existing = null;
            }
            else if (existing != null && ((flags & ActivityFlags.ClearTop) != 0 || launchMode == LaunchMode.SingleTask))
            {
                // the activities above it finish; it takes the intent, or (ClearTop alone) is made again
                foreach (var r in stack.Skip(stack.IndexOf(existing) + 1).Reverse().ToList())
                    Remove(r, resumeBelow: false);
                if (launchMode != default)
                {
                    Deliver(existing, intent);
                    return;
                }
                Remove(existing, resumeBelow: false);
            }
            else if (existing != null && existing == stack.Last() && launchMode == LaunchMode.SingleTop)
            {
                Deliver(existing, intent);
                return;
            }

            var previous = stack.LastOrDefault();
            var callerRecord = stack.LastOrDefault(r => r.Activity == caller);
            var record = new Record { Activity = HostEnvironment.CreateActivity(type, intent), Caller = requestCode >= 0 ? callerRecord : null, RequestCode = requestCode };
            if (previous != null)
                Pause(previous);
            if (cleared != null)
                stack.RemoveAll(cleared.Contains);
            stack.Add(record);
            Program.Say($"start {type.FullName}");
            HostEnvironment.Create(record.Activity);
            if (!record.Activity.IsFinishing) // finished in OnCreate: Finish's post takes it off again
                StartAndResume(record);
            foreach (var r in cleared ?? new List<Record>())
                Remove(r, resumeBelow: false);
            if (record.Activity.IsFinishing)
                return;
            if (previous != null && stack.Contains(previous))
            {
                if (NoHistory(previous.Activity) && !previous.Activity.IsFinishing)
                    Remove(previous, resumeBelow: false);
                else
                    Stop(previous);
            }
        }

        /// <summary>An activity brought to the top with a new intent (single top, single task, clear top).</summary>
        void Deliver(Record record, Intent intent)
        {
            var activity = record.Activity;
            Pause(record);
            HostEnvironment.NewIntent(activity, intent);
            StartAndResume(record);
            Program.Say($"new intent for {activity.GetType().FullName}");
        }

        void Finish(Activity activity)
        {
            var record = stack.FirstOrDefault(r => r.Activity == activity);
            if (record != null)
                Remove(record, resumeBelow: true);
        }

        /// <summary>Takes an activity off the stack: paused, stopped, destroyed; the one below comes back with its result.</summary>
        void Remove(Record record, bool resumeBelow)
        {
            var activity = record.Activity;
            var wasTop = record == stack.Last();
            stack.Remove(record);
            Pause(record);
            if (record.Caller != null && stack.Contains(record.Caller) && record.RequestCode >= 0)
                HostEnvironment.ActivityResult(record.Caller.Activity, record.RequestCode, HostEnvironment.GetResultCode(activity), HostEnvironment.GetResultData(activity));
            if (resumeBelow && wasTop && stack.Count > 0)
                StartAndResume(stack.Last());
            Stop(record);
            if (!activity.IsDestroyed)
                HostEnvironment.Destroy(activity);
            Program.Say($"finish {activity.GetType().FullName}");
            if (stack.Count == 0)
                Program.Say("no activity left (the app is at the home screen)");
        }

        static void Pause(Record r)
        {
            if (!r.Resumed)
                return;
            r.Resumed = false;
            HostEnvironment.Pause(r.Activity);
        }

        static void Stop(Record r)
        {
            if (!r.Started)
                return;
            r.Started = false;
            HostEnvironment.Stop(r.Activity);
        }

        /// <summary>Brings an activity to the front: (re)started if stopped, then resumed.</summary>
        static void StartAndResume(Record r)
        {
            if (r.Activity.IsFinishing)
                return;
            if (!r.Started)
            {
                r.Started = true;
                if (r.Ran)
                    HostEnvironment.Restart(r.Activity);
                else
                    HostEnvironment.Start(r.Activity);
                r.Ran = true;
            }
            if (!r.Resumed)
            {
                r.Resumed = true;
                HostEnvironment.Resume(r.Activity);
            }
        }

        /// <summary>Back: the top dialog takes it, else the top activity (OnBackPressed).</summary>
        public void Back()
        {
            var dialog = HostEnvironment.ShownDialogs.LastOrDefault();
            if (dialog != null)
                dialog.OnBackPressed();
            else if (Top != null)
                HostEnvironment.BackPressed(Top);
            else
                Program.Say("no activity: Back does nothing");
        }
    }
}
