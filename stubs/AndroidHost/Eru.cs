// Stand-in for the console's own system app on a built-in console (the launcher, "Eru"): the service that apps on
// the console bind to (action com.fenrevio.eru.IpcService) and call over IPC, one message each (the call as JSON
// under "IpcDataKey": Id, Name, Data, Error), answered to the message's ReplyTo. It answers what the system keeps:
// its versions, the time of the screen's last touch (each tap, typing or key the host hands the app), the screen's
// brightness (the saved one kept in the data folder, as the device keeps it), the device's time zone (set); any other call gets an error, as a method
// the system lacks. The system calls the app's own IPC service too (CallApp: the host's "ipc NAME [DATA]"). Its update screen
// (action com.fenrevio.eru.UPDATE), where the system installs the console's updates, is started as a host line. It takes
// an app's language broadcast (com.fenrevio.eru.SET_LANGUAGE), a host line, and tells the apps the locale changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace AndroidHost
{
    static class Eru
    {
        const string Action = "com.fenrevio.eru.IpcService", Package = "com.fenrevio.eru";
        const string Version = "1.0.47";

        static float brightness = 1f, savedBrightness = 1f;

        /// <summary>Where the system keeps the brightness saved (the device's, kept while the app is started again).</summary>
        static string SavedFile => System.IO.Path.Combine(HostEnvironment.DataFolder, "eru-brightness");

        /// <summary>The screen's last touch (UTC; answered in the device's local time, its zone as set now).</summary>
        public static DateTime LastTouch { get; set; } = DateTime.UtcNow;

        static bool installed;

        /// <summary>The system's update screen, if the intent asks for it: the system installs the updates (not here).</summary>
        public static bool StartActivity(Intent intent)
        {
            if (!installed || intent?.Action != "com.fenrevio.eru.UPDATE")
                return false;
            Program.Say("eru: update screen started");
            return true;
        }

        /// <summary>The system app is installed: its service takes the action, and binds.</summary>
        public static void Install()
        {
            installed = true;
            if (System.IO.File.Exists(SavedFile))
                brightness = savedBrightness = float.Parse(System.IO.File.ReadAllText(SavedFile), System.Globalization.CultureInfo.InvariantCulture);
            HostEnvironment.QueryServicesHandler = intent => intent?.Action == Action
                ? new List<ResolveInfo> { new ResolveInfo { ServiceInfo = new ServiceInfo { PackageName = Package, Name = Action } } }
                : new List<ResolveInfo>();
            HostEnvironment.BindServiceHandler = (context, intent, connection) =>
            {
                if (intent?.Component?.PackageName != Package)
                    return false;
                var binder = new Messenger(new Service()).Binder;
                new Handler(Looper.MainLooper).Post(() => connection.OnServiceConnected(intent.Component, binder));
                return true;
            };
        }

        /// <summary>The system takes an app's language (com.fenrevio.eru.SET_LANGUAGE, its code under "language"): the
        /// device's locale is set, and Android tells the apps so (LOCALE_CHANGED).</summary>
        public static void Listen(Context context) => context.RegisterReceiver(new LanguageReceiver(), new IntentFilter("com.fenrevio.eru.SET_LANGUAGE"));

        sealed class LanguageReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                Program.Say("eru: system language " + intent.GetStringExtra("language"));
                context.SendBroadcast(new Intent(Intent.ActionLocaleChanged));
            }
        }

        static Messenger app;
        static int callId;

        /// <summary>A call of the system's to the app's own IPC service (the exported service taking
        /// com.fenrevio.standalone.IpcService), bound once; its answer is shown as a host line.</summary>
        public static void CallApp(string name, string data)
        {
            if (app == null)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(t => typeof(Android.App.Service).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes(typeof(Android.App.IntentFilterAttribute), false)
                        .Cast<Android.App.IntentFilterAttribute>().Any(f => f.Actions.Contains("com.fenrevio.standalone.IpcService")));
                if (type == null)
                {
                    Program.Say("ipc: the app has no IPC service");
                    return;
                }
                var service = (Android.App.Service)Activator.CreateInstance(type);
                service.OnCreate();
                app = new Messenger(service.OnBind(new Intent("com.fenrevio.standalone.IpcService")));
            }
            var message = Message.Obtain();
            message.Data.PutString("IpcDataKey", new JsonObject { ["Id"] = ++callId, ["Name"] = name, ["Data"] = data }.ToJsonString());
            message.ReplyTo = new Messenger(new Answer());
            app.Send(message);
        }

        sealed class Answer : Handler
        {
            public Answer() : base(Looper.MainLooper) { }

            public override void HandleMessage(Message msg) => Program.Say("ipc answer " + msg.Data.GetString("IpcDataKey"));
        }

        sealed class Service : Handler
        {
            public Service() : base(Looper.MainLooper) { }

            public override void HandleMessage(Message msg)
            {
                var call = JsonNode.Parse(msg.Data.GetString("IpcDataKey") ?? "{}") as JsonObject ?? new JsonObject();
                var name = (string)call["Name"];
                var data = (string)call["Data"];
                string answer = null;
                switch (name)
                {
                    case "GetAllVersions":
                        answer = new JsonObject { ["EruVersion"] = Version, ["LauncherVersion"] = Version, ["SystemVersion"] = Version }.ToJsonString();
                        break;
                    case "GetLastTouch":
                        answer = LastTouch.ToLocalTime().Ticks.ToString();
                        break;
                    case "GetCurrentScreenBrightness":
                        answer = brightness.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "GetSavedScreenBrightness":
                        answer = savedBrightness.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "SetScreenBrightness":
                        // {"Brightness": B, "ShouldSaveBrightness": S}, or the older form: B alone
                        var value = string.IsNullOrEmpty(data) ? null : JsonNode.Parse(data);
                        var level = value is JsonObject o ? (float)o["Brightness"] : (float)value;
                        if (value is JsonObject s && (bool)s["ShouldSaveBrightness"])
                            System.IO.File.WriteAllText(SavedFile, (savedBrightness = level).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        if (level != brightness)
                            Program.Say($"screen brightness {level:0.##}");
                        brightness = level;
                        answer = "";
                        break;
                    case "SetTimeZone":
                        // (zone id, UTC offset): the system sets the device's zone, as the platform's AlarmManager does
                        var zone = (string)JsonNode.Parse(string.IsNullOrEmpty(data) ? "{}" : data)?["Item1"];
                        var known = zone != null && Java.Util.TimeZone.GetAvailableIDs().Contains(zone);
                        if (known)
                            ((Android.App.AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService)).SetTimeZone(zone);
                        answer = known ? "true" : "false";
                        break;
                }
                call["Data"] = answer ?? "";
                if (answer == null)
                    call["Error"] = $"{Package} has no method {name}";
                if (msg.ReplyTo == null)
                    return;
                var reply = Message.Obtain();
                reply.Data.PutString("IpcDataKey", call.ToJsonString());
                msg.ReplyTo.Send(reply);
            }
        }
    }
}
