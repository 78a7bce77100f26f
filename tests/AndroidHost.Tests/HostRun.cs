using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// each test runs a whole app, whose screens follow the clock: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidHost.Tests
{
    /// <summary>The host (stubs/AndroidHost, from its own output folder) run with commands on its standard input.</summary>
    static class HostRun
    {
        /// <summary>The host's output for these commands against the API at apiUrl, with a new data folder (a new install).</summary>
        public static string Output(string apiUrl, params string[] commands) => OutputWith(null, apiUrl, null, commands);

        /// <summary>The host's output for these commands with this data folder (the same folder again: the app started again).</summary>
        public static string OutputIn(string data, string apiUrl, params string[] commands) => OutputWith(data, apiUrl, null, commands);

        /// <summary>The host's output for these commands with these host options (--flags, --built-in), in this data folder
        /// or, where none is given, a new one; a "waitfor: TEXT" line waits for the host to print TEXT (HostSession.Run).</summary>
        public static string OutputWith(string data, string apiUrl, string[] options, params string[] commands)
        {
            using (var host = new HostSession(data, apiUrl, options))
            {
                host.Run(commands);
                return host.End();
            }
        }

        /// <summary>The user's own walk from a new install to the virtual console's address prompt: ten quick taps on the
        /// landing screen's Activate open the secret settings (mock consoles on), the seed's runner logs in and completes the
        /// profile, and the scan lists the Virtual Console.</summary>
        public static readonly string[] ToConsolePrompt =
        [
            "waitfor: OnboardingLandingView is being resumed", "click active_member_activate_button 10", "wait 2", "click SettingsMockButton", "wait 1", "back",
            "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
            "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "js {\"methodName\":\"OnboardingCompleted\"}",
            "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView", "click ok_btn", "wait 2",
            "click ble_device_name_text_view=Virtual Console", "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.PromptForInputDialogView",
        ];

        /// <summary>That walk on to the dashboard over the simulator at this port, then these commands.</summary>
        public static string[] ToDashboard(int port, params string[] then) =>
            [.. ToConsolePrompt, $"text inputLayout 127.0.0.1:{port}", "click confirmBtn", "waitfor: [Trace:Dashboard] OnViewShown done", .. then];

        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>The host started on this data folder against the API at apiUrl, with these options.</summary>
        public static ProcessStartInfo StartInfo(string data, string apiUrl, string[] options)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Wolf.sln")))
                dir = dir.Parent;
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            var host = Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { host, "--api", apiUrl, "--data", data })
                start.ArgumentList.Add(arg);
            if (Array.IndexOf(options ?? new string[0], "--flags") < 0)
            {
                // a device has the dashboard page's address from the flag server (without it the dashboard's override
                // opens the no-wifi screen in its place)
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "flags.json"), "{\"WolfDashboardWebviewUrl\": \"" + apiUrl + "dashboard\"}");
                start.ArgumentList.Add("--flags");
                start.ArgumentList.Add(Path.Combine(data, "flags.json"));
            }
            foreach (var option in options ?? new string[0])
                start.ArgumentList.Add(option);
            return start;
        }
    }

    /// <summary>The host fed step by step on a new data folder, so the console's keys come between its commands, as a
    /// user at the screen and the console gives them.</summary>
    sealed class HostSession : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        readonly string data;
        readonly bool ownData;
        int synced, sent, waited;

        public HostSession(string apiUrl, params string[] options) : this(null, apiUrl, options)
        {
        }

        /// <summary>The host on this data folder (the same folder again: the app started again), or, where none is given,
        /// on a new one, removed at the end.</summary>
        public HostSession(string data, string apiUrl, string[] options)
        {
            ownData = data == null;
            this.data = data ?? HostRun.NewDataFolder();
            process = Process.Start(HostRun.StartInfo(this.data, apiUrl, options));
            process.OutputDataReceived += (s, e) =>
            {
                lock (output)
                    output.Append(e.Data).Append('\n');
            };
            process.BeginOutputReadLine();
        }

        public string Output
        {
            get
            {
                lock (output)
                    return output.ToString();
            }
        }

        public void Send(params string[] commands)
        {
            sent = Output.Length;
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        /// <summary>Sends these commands in order; a line "waitfor: TEXT" in place of a command waits until the host prints
        /// TEXT after the commands before it were sent and after what the waitfor before it found (a screen or a line the
        /// next command needs, however long the app takes under load), as WaitFor does.</summary>
        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                if (!command.StartsWith("waitfor: ", StringComparison.Ordinal))
                {
                    Send(command);
                    continue;
                }
                var text = command.Substring("waitfor: ".Length);
                var from = Math.Max(sent, waited);
                waited = WaitFor(text, from).IndexOf(text, from, StringComparison.Ordinal) + text.Length;
            }
        }

        /// <summary>The output so far, once it holds the text (after the first from characters; at most three minutes, and
        /// not once the host has ended without it).</summary>
        public string WaitFor(string text, int from = 0)
        {
            for (var i = 0; i < 360; i++, Thread.Sleep(500))
            {
                var ended = process.HasExited;
                if (ended)
                    process.WaitForExit(); // its last lines read
                if (Output.IndexOf(text, from, StringComparison.Ordinal) >= 0)
                    return Output;
                if (ended)
                    break;
            }
            throw new Xunit.Sdk.XunitException($"the host never printed \"{text}\"");
        }

        /// <summary>Waits until the host has run every command sent so far; returns its output since the last sync.</summary>
        public string Sync(string name)
        {
            // an unknown command is answered in order, after those before it
            Send("sync-" + name);
            var deadline = DateTime.UtcNow.AddSeconds(240);
            while (!Output.Contains("unknown command sync-" + name))
            {
                Assert.True(DateTime.UtcNow < deadline && !process.HasExited, $"the host did not reach {name}");
                Thread.Sleep(200);
            }
            var all = Output;
            var since = all.Substring(synced);
            synced = all.Length;
            return since;
        }

        /// <summary>The whole output once the host has ended with the commands sent.</summary>
        public string End()
        {
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(180000), "the host did not end");
            process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    Send("quit");
                    if (!process.WaitForExit(30000))
                        process.Kill(true);
                }
            }
            catch (Exception)
            {
                // the host already ended
            }
            process.Dispose();
            if (ownData && Directory.Exists(data))
                Directory.Delete(data, true);
        }
    }
}
