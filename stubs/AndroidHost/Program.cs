// Stand-in for Android itself, as far as the app needs it to run here (no device, no JVM): the installed
// package (its manifest, resources and stored app data), the start (application object, launcher activity),
// the main loop, and the user at the screen, who types commands, one a line, on standard input:
//   screen            the top activity, its fragments, the dialogs shown, each view with an id (name, class, shown, text)
//   click ID          a tap on the view with that id name (PerformClick)
//   swipe ID left|right|up|down [X Y]   a finger swiped over that view (its touch events: down, moves, up), put
//                     down at its middle or at (X, Y) pixels in it (e.g. at a screen edge)
//   text ID VALUE     typing VALUE into the EditText with that id name (its text-changed events run)
//   back              the Back key (the top dialog, else the top activity's OnBackPressed)
//   js JSON           a message from the page in the web view shown, through the JavaScript interface the app added
//   signin EMAIL PASSWORD   what the sign-in page does: a password token from the API, then its SetAuthCredentials message
//   wait SECONDS      the main loop runs that long
//   ipc NAME [DATA]   (a built-in) the console's system app calls the app's IPC service
//   quit              the process ends (as Android ends an app's process)
// Options (the app's stored data on a device, set before the start): --api URL (LocalSettings EnvironmentToUse =
// Custom, CustomApiUrl), --flags FILE (the feature-flag stand-in's flag file), --data DIR (the app's data folder),
// --built-in TYPE (the device is a console's own tablet of that BuiltInType: its device_information preferences),
// --usb-console HOST:PORT (with --built-in: the console's board on the USB bus, its transfers going to that address).
// --wifi FILE (the Wi-Fi networks in reach, a line each: SSID|capabilities|level|key).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Akavache;
using Android.App;
using Android.Runtime;
using Android.Widget;

namespace AndroidHost
{
    public static class Program
    {
        static readonly object consoleGate = new object();
        static ActivityManager manager;
        static string apiUrl;

        /// <summary>A line of the host's own (what Android would show or log), on standard output.</summary>
        internal static void Say(string text)
        {
            lock (consoleGate)
                Console.Out.WriteLine("host: " + text);
        }

        // the process ends as Android ends an app's: the app's threads (e.g. a NewThreadScheduler's) end with it
        public static int Main(string[] args)
        {
            var code = Run(args, typeof(Wolf.Android.Resource).Assembly);
            Console.Out.Flush();
            Environment.Exit(code);
            return code;
        }

        /// <summary>Runs the app whose Android layer is that assembly.</summary>
        public static int Run(string[] args, Assembly app)
        {
            string flags = null, data = null, builtIn = null, usbConsole = null;
            for (var i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--api": apiUrl = Next(); break;
                    case "--flags": flags = Path.GetFullPath(Next()); break;
                    case "--data": data = Path.GetFullPath(Next()); break;
                    case "--built-in": builtIn = Next(); break;
                    case "--usb-console": usbConsole = Next(); break;
                    case "--wifi": HostEnvironment.WifiNetworksFile = Path.GetFullPath(Next()); break;
                    default:
                        Console.Error.WriteLine("usage: AndroidHost [--api URL] [--flags FILE] [--data DIR] [--built-in TYPE [--usb-console HOST:PORT]] [--wifi FILE]");
                        return 2;
                }
            }

            // the app's data folder: Android's app folders, and LocalApplicationData (the app's files folder on a
            // device), where Akavache, PCLStorage and the other stand-ins keep theirs
            if (data != null)
                HostEnvironment.DataFolder = data;
            Directory.CreateDirectory(HostEnvironment.DataFolder);
            // the device's time zone, as its system keeps it (the app's choice of an earlier run)
            HostEnvironment.RestoreTimeZone();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(HostEnvironment.DataFolder, "files"));
            // Android's Personal (MyDocuments) folder is the files folder too (the app's log folder is in it); .NET on
            // Linux reads it from the XDG user dirs
            var xdgConfig = Path.Combine(HostEnvironment.DataFolder, "config");
            Directory.CreateDirectory(xdgConfig);
            File.WriteAllText(Path.Combine(xdgConfig, "user-dirs.dirs"), $"XDG_DOCUMENTS_DIR=\"{Path.Combine(HostEnvironment.DataFolder, "files")}\"\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", xdgConfig);
            if (flags != null)
                Environment.SetEnvironmentVariable("LD_FLAG_FILE", flags);
            // a console's own tablet (a BuiltInType name, e.g. Argon): the device's built-in facts, as its
            // provisioning stores them in the app's device_information preferences
            // (what the app keeps there itself, e.g. a spoofed software number, stays)
            var deviceInformation = Path.Combine(HostEnvironment.DataFolder, "shared_prefs", "device_information.xml");
            if (builtIn != null && Directory.CreateDirectory(Path.GetDirectoryName(deviceInformation)) != null)
            {
                var map = File.Exists(deviceInformation) ? XElement.Load(deviceInformation) : new XElement("map");
                map.Elements().Where(e => (string)e.Attribute("name") is "IsBuiltIn" or "BuiltInType").Remove();
                map.Add(new XElement("boolean", new XAttribute("name", "IsBuiltIn"), new XAttribute("value", "true")),
                    new XElement("int", new XAttribute("name", "BuiltInType"), new XAttribute("value",
                        (int)Enum.Parse<Shire.Core.FitPro.Equipment.DataObjects.BuiltInType>(builtIn))));
                map.Save(deviceInformation);
            }

            // a built-in console's own system app, which the app calls over IPC
            if (builtIn != null)
                Eru.Install();
            // the built-in's board on its USB bus (vendor 0x213C, product 2; 3 while it runs its bootloader), its transfers
            // going to the console at that address; the system's permission dialog is answered OK, two seconds on (a user's tap)
            if (builtIn != null && usbConsole != null)
            {
                UsbBus.Plug(usbConsole);
                HostEnvironment.UsbPermissionHandler = device => { Thread.Sleep(2000); Say($"USB permission for {device.DeviceName} ({device.VendorId:X4}:{device.ProductId:X4}): OK"); return true; };
            }

            var here = AppContext.BaseDirectory;
            ReadManifest(Path.Combine(here, "AndroidManifest.xml"));
            ResourceTable.Folder = Path.Combine(here, "Resources");
            if (File.Exists(Path.Combine(here, "Resources", "R.txt")))
                ResourceTable.LoadSymbols(Path.Combine(here, "Resources", "R.txt"));
            // an alert dialog's own buttons (android:id/button1..3: positive, negative, neutral), for "click button1", its
            // list's items (android:id/text1), for "click text1=Female", and its custom view's frame (android:id/custom)
            foreach (var (name, id) in new[] { ("button1", Android.Resource.Id.Button1), ("button2", Android.Resource.Id.Button2), ("button3", Android.Resource.Id.Button3),
                                               ("text1", Android.Resource.Id.Text1), ("custom", Android.Resource.Id.Custom) })
                if (ResourceTable.GetId("id", name) == 0)
                    ResourceTable.Register("id", name, id);
            if (apiUrl != null)
                PointAppAt(apiUrl);
            if (apiUrl != null)
                Network.Start(apiUrl);

            HostEnvironment.PrepareMainLooper();
            SynchronizationContext.SetSynchronizationContext(Application.SynchronizationContext);
            HostEnvironment.ToastHandler = text => Say("toast " + text);
            HostEnvironment.ClipboardHandler = text => Say("clipboard " + text);
            manager = new ActivityManager();

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "input" }.Start();

            Guard(() =>
            {
                manager.CreateApplication(app);
                if (builtIn != null)
                    Eru.Listen(manager.Application);
                var launcher = ActivityManager.FindLauncher(app);
                if (launcher == null)
                    Say($"no activity of {app.GetName().Name} has MainLauncher = true: nothing to start");
                else
                    manager.Launch(launcher);
            });

            while (true)
            {
                Settle();
                string command;
                while (!lines.TryTake(out command))
                {
                    if (lines.IsCompleted)
                        return 0;
                    Guard(() => HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(50)));
                }
                command = command.Trim();
                if (command.Length == 0 || command.StartsWith("#", StringComparison.Ordinal))
                    continue;
                if (command == "quit")
                    return 0;
                Guard(() => Execute(command));
            }
        }

        /// <summary>The package's name and version, from the app's manifest.</summary>
        static void ReadManifest(string path)
        {
            if (!File.Exists(path))
                return;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(path).Root;
            HostEnvironment.PackageName = (string)root.Attribute("package") ?? HostEnvironment.PackageName;
            if (int.TryParse((string)root.Attribute(android + "versionCode"), out var code))
                HostEnvironment.VersionCode = code;
            HostEnvironment.VersionName = (string)root.Attribute(android + "versionName") ?? HostEnvironment.VersionName;
        }

        /// <summary>
        /// The app's stored settings (Wolf.Core LocalSettings: one JSON object under "local-settings" in the secure
        /// Akavache cache of the app, named "wolf") point its API at the url, as on a device where the secret
        /// settings chose a custom API: EnvironmentToUse = Custom, CustomApiUrl; BuildNumber is this build's, as
        /// after an earlier run of it (a new build would move the environment back to its target).
        /// </summary>
        static void PointAppAt(string url)
        {
            BlobCache.ApplicationName = "wolf";
            var cache = BlobCache.Secure;
            Newtonsoft.Json.Linq.JObject settings;
            try
            {
                settings = cache.GetObject<Newtonsoft.Json.Linq.JObject>("local-settings").Wait();
            }
            catch (KeyNotFoundException)
            {
                settings = new Newtonsoft.Json.Linq.JObject();
            }
            settings["EnvironmentToUse"] = "Custom";
            settings["CustomApiUrl"] = url;
            settings["BuildNumber"] = HostEnvironment.VersionCode;
            cache.InsertObject("local-settings", settings).Wait();
        }

        /// <summary>
        /// Runs the main loop until the app is idle: quiet for 300 ms (nothing ran on the main loop, and no work of the
        /// thread pool, where its background work and I/O completions run, was waiting or done), or its main loop alone
        /// for 500 ms (a connected console's steady traffic keeps the thread pool busy for good); 2 s at most, as a
        /// user's next tap does not wait for an app whose main loop never rests (a running workout's live values), nor
        /// for screens that close by themselves (the in-workout pause screen's 6 s).
        /// </summary>
        static void Settle()
        {
            var quiet = 0;
            var mainQuiet = 0;
            var end = DateTime.UtcNow.AddSeconds(2);
            while (quiet < 3 && mainQuiet < 5 && DateTime.UtcNow < end)
            {
                var ran = 0;
                var done = ThreadPool.CompletedWorkItemCount;
                Guard(() => ran = HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(100)));
                quiet = ran == 0 && ThreadPool.CompletedWorkItemCount == done && ThreadPool.PendingWorkItemCount == 0 ? quiet + 1 : 0;
                mainQuiet = ran == 0 && ThreadPool.PendingWorkItemCount == 0 ? mainQuiet + 1 : 0;
            }
        }

        /// <summary>Runs on the main thread; an exception the app lets through ends the process, as on Android.</summary>
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Crash(e);
            }
        }

        /// <summary>
        /// An exception out of the app's code on the main loop: the app's AndroidEnvironment.UnhandledExceptionRaiser
        /// handlers hear it first (one may mark it handled: the app goes on); else the default uncaught-exception
        /// handler, and the process ends.
        /// </summary>
        static void Crash(Exception e)
        {
            if (AndroidEnvironment.RaiseUnhandledException(e))
            {
                Say("the app handled an unhandled exception: " + e.Message);
                return;
            }
            Say("the app crashed (Android ends its process): " + e);
            Java.Lang.Thread.DefaultUncaughtExceptionHandler?.UncaughtException(null, Java.Lang.Throwable.FromException(e));
            Console.Out.Flush();
            // the main thread runs no more; an app's handler may end the process itself once its work is done
            if (Java.Lang.Thread.DefaultUncaughtExceptionHandler != null)
                Thread.Sleep(TimeSpan.FromSeconds(10));
            Environment.Exit(1);
        }

        static void Execute(string command)
        {
            var parts = command.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            // the user's touch on the screen (or a key), which the system keeps
            if (parts[0] == "click" || parts[0] == "touch" || parts[0] == "swipe" || parts[0] == "text" || parts[0] == "back" || parts[0] == "js")
                Eru.LastTouch = DateTime.UtcNow;
            switch (parts[0])
            {
                case "screen":
                {
                    // one write, so the app's log lines from other threads (a console's traffic) don't land inside the screen
                    var printed = new StringWriter();
                    Screen.Print(printed, manager);
                    lock (consoleGate)
                        Console.Out.Write(printed.ToString());
                    break;
                }
                case "click":
                {
                    // "click ID N" (or "click ID=TEXT N"): N taps in a quick burst, as a finger tapping fast (no main-loop pause between them).
                    var last = rest.LastIndexOf(' ');
                    var taps = last > 0 && int.TryParse(rest.Substring(last + 1), out var n) && n > 0 ? n : 1;
                    if (taps > 1)
                        rest = rest.Substring(0, last);
                    var view = Screen.Find(manager.Top, rest, out var problem);
                    var popup = AndroidX.AppCompat.View.Menu.MenuPopupHelper.Shown;
                    var widgetPopup = Android.Widget.PopupMenu.Shown;
                    var item = (popup?.Menu ?? widgetPopup?.Menu)?.FindItem(Android.Runtime.ResourceTable.GetId("id", rest));
                    if (item != null && item.IsVisible)
                    {
                        // A pick from the popup menu shown: the menu closes, its callback takes the item.
                        if (popup == null)
                            widgetPopup.PerformItemClick(item);
                        else
                        {
                            popup.Dismiss();
                            popup.Menu.PerformItemAction(item, 0);
                        }
                    }
                    else if (view == null)
                        Say("click: " + problem);
                    else
                        for (var i = 0; i < taps; i++)
                            if (!Tap(view))
                            {
                                Say($"click: neither {rest} nor a view around it takes a click");
                                break;
                            }
                    break;
                }
                case "touch":
                {
                    // "touch ID X Y": a finger put down and lifted at (X, Y) pixels in the view (e.g. a map's point)
                    var split = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    string problem = null;
                    var view = split.Length == 3 ? Screen.Find(manager.Top, split[0], out problem) : null;
                    var number = System.Globalization.CultureInfo.InvariantCulture;
                    if (split.Length != 3 || !float.TryParse(split[1], number, out var x) || !float.TryParse(split[2], number, out var y))
                        Say("touch ID X Y");
                    else if (view == null)
                        Say("touch: " + problem);
                    else
                        foreach (var action in new[] { Android.Views.MotionEventActions.Down, Android.Views.MotionEventActions.Up })
                            view.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, action, x, y, 0));
                    break;
                }
                case "swipe":
                {
                    var split = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    string problem = null;
                    var view = split.Length == 2 || split.Length == 4 ? Screen.Find(manager.Top, split[0], out problem) : null;
                    var way = Array.IndexOf(new[] { "left", "right", "up", "down" }, split.Length >= 2 ? split[1] : "");
                    var number = System.Globalization.CultureInfo.InvariantCulture;
                    float x = float.NaN, y = float.NaN;
                    if (way < 0 || split.Length == 3 || split.Length > 4 ||
                        split.Length == 4 && !(float.TryParse(split[2], number, out x) && float.TryParse(split[3], number, out y)))
                        Say("swipe ID left|right|up|down [X Y]");
                    else if (view == null)
                        Say("swipe: " + problem);
                    else
                        Swipe(view, way < 2 ? (way == 0 ? -300 : 300) : 0, way < 2 ? 0 : (way == 2 ? -300 : 300), x, y);
                    break;
                }
                case "text":
                {
                    var split = rest.Split(new[] { ' ' }, 2);
                    var view = Screen.Find(manager.Top, split[0], out var problem);
                    // A field's layout (e.g. a TextInputLayout) takes the typing into the EditText it holds, as a tap on it does;
                    // a control that holds a slider (the volume sliders) takes the drag into its slider, a dialog's custom view into its picker.
                    if (view is Android.Views.ViewGroup group && !(view is EditText))
                        view = Descendants(group).OfType<EditText>().FirstOrDefault(e => !(e.Parent is NumberPicker)) ?? Descendants(group).OfType<SeekBar>().FirstOrDefault()
                            ?? Descendants(group).OfType<NumberPicker>().FirstOrDefault() ?? Descendants(group).OfType<DatePicker>().FirstOrDefault() ?? view;
                    if (view == null)
                        Say("text: " + problem);
                    else if (view is SeekBar seekBar && int.TryParse(split.Length > 1 ? split[1] : "", out var progress))
                        seekBar.PerformUserSeek(progress); // a slider: the user drags its thumb to that progress
                    else if (view is DatePicker picker && DateTime.TryParseExact(split.Length > 1 ? split[1] : "", "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var date))
                        picker.UpdateDate(date.Year, date.Month - 1, date.Day); // a date picker: the user turns its wheels to that date
                    else if (view is NumberPicker numbers && (numbers.GetDisplayedValues() is string[] values ? Array.IndexOf(values, split.Length > 1 ? split[1] : "")
                             : int.TryParse(split.Length > 1 ? split[1] : "", out var number) ? number : -1) is var shown && shown >= 0)
                        numbers.PerformValueChange(shown); // a number picker: the user turns its wheel to the value it shows (a plain number's, to that number)
                    else if (!(view is EditText edit))
                        Say($"text: {split[0]} is a {view.GetType().Name}, not an EditText");
                    else
                        edit.Text = split.Length > 1 ? split[1] : "";
                    break;
                }
                case "back":
                    manager.Back();
                    break;
                case "js":
                    PageMessage(rest);
                    break;
                case "signin":
                {
                    var split = rest.Split(new[] { ' ' }, 2);
                    if (split.Length < 2)
                        Say("signin EMAIL PASSWORD");
                    else
                        SignIn(split[0], split[1].Trim());
                    break;
                }
                case "wait":
                    if (double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds))
                        HostEnvironment.RunMainLoop(TimeSpan.FromSeconds(seconds));
                    else
                        Say("wait SECONDS");
                    break;
                case "ipc":
                {
                    // the console's system app calls the app's IPC service: ipc NAME [DATA]
                    var split = rest.Split(new[] { ' ' }, 2);
                    Eru.CallApp(split[0], split.Length > 1 ? split[1] : null);
                    break;
                }
                case "network":
                    // the device's network lost or back (the connectivity state and its change event)
                    if (rest == "off" || rest == "on")
                        ((Plugin.Connectivity.ConnectivityImplementation)Plugin.Connectivity.CrossConnectivity.Current).Set(rest == "on");
                    else
                        Say("network off|on");
                    break;
                case "throw":
                    // an exception out of the app's main loop, as a failing screen's code throws one (a crash to make)
                    throw new InvalidOperationException(rest.Length > 0 ? rest : "thrown on the main loop");
                default:
                    Say($"unknown command {parts[0]} (screen, click ID, swipe ID left|right|up|down, text ID VALUE, back, js JSON, signin EMAIL PASSWORD, wait SECONDS, network off|on, quit)");
                    break;
            }
        }

        static IEnumerable<Android.Views.View> Descendants(Android.Views.ViewGroup group)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                yield return child;
                if (child is Android.Views.ViewGroup inner)
                    foreach (var d in Descendants(inner))
                        yield return d;
            }
        }

        /// <summary>
        /// A tap: the view takes it if it listens for clicks and is clickable, else it goes to the view around it, as a
        /// touch on a view that is not clickable does (a list row's tap is an item click of its list).
        /// </summary>
        static bool Tap(Android.Views.View view)
        {
            // a text whose link a LinkMovementMethod follows (the pre-login page's Continue), with no click listener of its own: the tap is the link's click
            if (view is TextView text && !text.HasOnClickListeners && text.MovementMethod is Android.Text.Method.LinkMovementMethod && text.TextFormatted is Android.Text.ISpanned spanned
                && spanned.GetSpans(0, spanned.Length(), null).OfType<Android.Text.Style.ClickableSpan>().FirstOrDefault() is { } link)
            {
                link.OnClick(view);
                return true;
            }
            for (var v = view; v != null; v = v.Parent as Android.Views.View)
            {
                // A check box or switch takes a tap itself (it toggles), as a clickable view does without a listener;
                // one made not clickable (a settings row's switch) leaves it to the row.
                if (v.HasOnClickListeners && (v.Clickable || v.LongClickable))
                    return v.PerformClick();
                if (v is CompoundButton && v.Clickable)
                {
                    v.PerformClick();
                    return true;
                }
                // a spinner's item picked from its drop-down is selected
                if (v.Parent is AbsSpinner spinner)
                {
                    spinner.SetSelection(spinner.GetPositionForView(v));
                    return true;
                }
                if (v.Parent is AdapterView list)
                {
                    var position = list.GetPositionForView(v);
                    if (list.PerformItemClick(v, position, list.GetItemIdAtPosition(position)))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A swipe on the view, as the touch screen reports it: a finger down at the view's place, moved (dx, dy)
        /// pixels in 100 ms, lifted. Each event goes the way Android sends it: the view groups around it, outermost
        /// first, and the view itself if it is one, may intercept the gesture (OnInterceptTouchEvent); the one that
        /// does takes the rest of it (the view hears that event as a cancel); until then the view takes each event
        /// (its touch listener, then OnTouchEvent). The finger goes down at the view's middle, or at (atX, atY) in it.
        /// </summary>
        static void Swipe(Android.Views.View view, float dx, float dy, float atX = float.NaN, float atY = float.NaN)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            var (x, y) = (location[0] + (float.IsNaN(atX) ? view.Width / 2f : atX), location[1] + (float.IsNaN(atY) ? view.Height / 2f : atY));
            var around = new List<Android.Views.View>();
            for (var v = view as Android.Views.ViewGroup ?? view.Parent as Android.Views.View; v != null; v = v.Parent as Android.Views.View)
                around.Insert(0, v);
            Android.Views.View taker = null;
            var downTime = Android.OS.SystemClock.UptimeMillis();
            for (var step = 0; step <= 6; step++)
            {
                var action = step == 0 ? Android.Views.MotionEventActions.Down : step == 6 ? Android.Views.MotionEventActions.Up : Android.Views.MotionEventActions.Move;
                var part = Math.Min(step, 5) / 5f;
                var e = Android.Views.MotionEvent.Obtain(downTime, downTime + step * 20, action, x + dx * part, y + dy * part, 0);
                if (taker == null && (taker = around.FirstOrDefault(v => v.OnInterceptTouchEvent(e))) != null && taker != view && step > 0)
                {
                    var cancel = Android.Views.MotionEvent.Obtain(e);
                    cancel.Action = Android.Views.MotionEventActions.Cancel;
                    view.DispatchTouchEvent(cancel);
                    continue;
                }
                (taker ?? view).DispatchTouchEvent(e);
            }
        }

        /// <summary>
        /// A message from the page in the web view shown: the page calls the method the app exposed through the web
        /// view's JavaScript interface ([JavascriptInterface] or [Export], one argument), which WebView runs on a
        /// thread of its own, not the main thread; the main loop runs meanwhile.
        /// </summary>
        static void PageMessage(string json)
        {
            var webView = Screen.CurrentWebView(manager.Top);
            if (webView == null)
            {
                Say("js: no web view is shown");
                return;
            }
            var entries = HostEnvironment.GetJavascriptInterfaces(webView)
                .SelectMany(kv => kv.Value.GetType().GetMethods()
                    .Where(m => m.GetParameters().Length == 1 &&
                                (m.IsDefined(typeof(Android.Webkit.JavascriptInterfaceAttribute), true) || m.IsDefined(typeof(Java.Interop.ExportAttribute), true)))
                    .Select(m => (Interface: kv.Key, Method: m.GetCustomAttribute<Java.Interop.ExportAttribute>(true)?.Name ?? m.Name)))
                .Distinct()
                .ToList();
            if (entries.Count == 0)
            {
                Say("js: the web view has no JavaScript interface the page could call");
                return;
            }
            if (entries.Count > 1)
                Say($"js: the page could call {string.Join(", ", entries.Select(e => e.Interface + "." + e.Method))}; it calls the first");
            var (name, method) = entries[0];
            var call = Task.Run(() => HostEnvironment.CallJavascriptInterface(webView, name, method, json));
            while (!call.IsCompleted)
                HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(20));
            if (call.IsFaulted)
                Crash(call.Exception.InnerException is TargetInvocationException t ? t.InnerException : call.Exception.InnerException);
        }

        /// <summary>
        /// What the sign-in page does: a password token from the API (POST oauth/token with the client credentials
        /// the app itself sends, those of its API service's environment), then its message SetAuthCredentials.
        /// </summary>
        static void SignIn(string email, string password)
        {
            var environment = AppApiEnvironment();
            var baseUrl = (string)environment?.GetType().GetProperty("Endpoint")?.GetValue(environment);
            if (string.IsNullOrEmpty(baseUrl))
                baseUrl = apiUrl;
            if (environment == null || string.IsNullOrEmpty(baseUrl))
            {
                Say("signin: the app has no API service yet (nothing to take the client credentials from)");
                return;
            }
            var form = new Dictionary<string, string>
            {
                ["grant_type"] = "password",
                ["username"] = email,
                ["password"] = password,
                ["client_id"] = (string)environment.GetType().GetProperty("ClientId")?.GetValue(environment),
                ["client_secret"] = (string)environment.GetType().GetProperty("ClientSecret")?.GetValue(environment),
            };
            var request = Task.Run(async () =>
            {
                using (var http = new HttpClient())
                {
                    var response = await http.PostAsync(new Uri(new Uri(baseUrl.TrimEnd('/') + "/"), "oauth/token"), new FormUrlEncodedContent(form));
                    return (response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
                }
            });
            while (!request.IsCompleted)
                HostEnvironment.RunMainLoop(TimeSpan.FromMilliseconds(20));
            if (request.IsFaulted)
            {
                Say("signin: the API is not reachable: " + request.Exception.InnerException.Message);
                return;
            }
            var (ok, body) = request.Result;
            if (!ok)
            {
                Say("signin: the API refused: " + body);
                return;
            }
            var token = JsonNode.Parse(body);
            var message = new JsonObject
            {
                ["methodName"] = "SetAuthCredentials",
                ["bearerToken"] = (string)token["access_token"],
                ["refreshToken"] = (string)token["refresh_token"],
                ["expiresIn"] = token["expires_in"]?.ToString(),
            };
            PageMessage(message.ToJsonString());
        }

        /// <summary>The environment of the app's registered API service (Wolf.Core's IFenrevioApiService), or null.</summary>
        static object AppApiEnvironment()
        {
            var mvx = HostEnvironment.FindType("MvvmCross.Platform.Mvx");
            var service = HostEnvironment.FindType("fenreVio.Api.IFenrevioApiService");
            if (mvx == null || service == null)
                return null;
            var canResolve = mvx.GetMethods().FirstOrDefault(m => m.Name == "CanResolve" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            var resolve = mvx.GetMethods().FirstOrDefault(m => m.Name == "Resolve" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            if (canResolve == null || resolve == null || !(bool)canResolve.MakeGenericMethod(service).Invoke(null, null))
                return null;
            var api = resolve.MakeGenericMethod(service).Invoke(null, null);
            return service.GetProperty("Environment")?.GetValue(api);
        }
    }
}
