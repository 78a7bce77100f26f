// Stand-in for the console's own system app on a built-in console (the launcher, "Eru"): the service that apps on
// the console bind to (action com.fenrevio.eru.IpcService) and call over IPC, one message each (the call as JSON
// under "IpcDataKey": Id, Name, Data, Error), answered to the message's ReplyTo. It answers what the system keeps:
// its versions, the time of the screen's last touch (each tap, typing or key the host hands the app), the screen's
// brightness; any other call gets an error, as a method the system lacks. It calls the app's own IPC service too
// (`ipc NAME DATA`), as it does to start a built-in board's update from the file it downloaded.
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

        /// <summary>The screen's last touch (local time).</summary>
        public static DateTime LastTouch { get; set; } = DateTime.Now;

        /// <summary>The system app is installed: its service takes the action, and binds.</summary>
        public static void Install()
        {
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

        /// <summary>The system app calls the app's own IPC service (the app's service taking its IPC action): it binds to
        /// it, sends the call (`ipc NAME DATA`, DATA the call's data as JSON) and tells the app's reply.</summary>
        public static void Call(string call)
        {
            const string appAction = "com.fenrevio.standalone.IpcService";
            var split = call.Split(new[] { ' ' }, 2);
            var type = typeof(Wolf.Android.Resource).Assembly.GetTypes().FirstOrDefault(t => typeof(Android.App.Service).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(Android.App.IntentFilterAttribute), false).Any(f => ((Android.App.IntentFilterAttribute)f).Actions.Contains(appAction)));
            var service = (Android.App.Service)Activator.CreateInstance(type);
            service.OnCreate();
            var message = Message.Obtain();
            message.Data.PutString("IpcDataKey", new JsonObject { ["Id"] = 1, ["Name"] = split[0], ["Data"] = split.Length > 1 ? split[1] : "" }.ToJsonString());
            message.ReplyTo = new Messenger(new Reply());
            new Messenger(service.OnBind(new Intent(appAction))).Send(message);
        }

        sealed class Reply : Handler
        {
            public Reply() : base(Looper.MainLooper) { }
            public override void HandleMessage(Message msg) => Program.Say("ipc reply " + msg.Data.GetString("IpcDataKey"));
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
                        answer = LastTouch.Ticks.ToString();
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
                            savedBrightness = level;
                        if (level != brightness)
                            Program.Say($"screen brightness {level:0.##}");
                        brightness = level;
                        answer = "";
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
