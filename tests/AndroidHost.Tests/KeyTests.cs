using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Job 16 through the host: on the dashboard, the simulator's safety key pulled and put back, then a
    /// console fault (the board stops answering).</summary>
    public class KeyTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public KeyTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void TheSafetyKeyPulledShowsItsDialogUntilItIsBackAndAFaultShowsTheEquipmentError()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            using var host = new Host(api.Url);

            host.Send("wait 6", "click active_member_activate_button 10", "wait 2", "click SettingsMockButton", "wait 1",
                      "back", "wait 2", "click active_member_login_button", "wait 2",
                      "signin runner@example.com stride-4-miles", "wait 4", "js {\"methodName\":\"OnboardingCompleted\"}", "wait 3",
                      "click ok_btn", "wait 2", "click ble_device_name_text_view=Virtual Console", "wait 2",
                      $"text inputLayout 127.0.0.1:{board.Port}", "click confirmBtn", "wait 20", "click ok_btn");
            host.Sync("dashboard");
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", host.Output);

            board.Input("key out");
            host.Send("wait 4", "screen");
            var keyOut = host.Sync("key-out");
            Assert.Contains("fragment Wolf.Android.Views.Dialogs.SafetyKey.SafetyKeyDialogView shown", keyOut);
            Assert.Contains("title_label  FenrevioTextView  shown  \"Safety Key Removed\"", keyOut);

            board.Input("key in");
            host.Send("wait 4", "screen");
            var keyIn = host.Sync("key-in");
            Assert.Contains("closing view model Wolf.Core.ViewModels.SafetyKey.SafetyKeyDialogViewModel", keyIn);
            Assert.DoesNotContain("SafetyKeyDialogView shown", keyIn);

            board.Input("fault");
            host.Send("wait 25", "screen");
            var fault = host.Sync("fault");
            Assert.Contains("title_view  FenrevioTextView  shown  \"EQUIPMENT ERROR\"", fault);
            Assert.Contains("description_view  FenrevioTextView  shown  \"Lost communication with the console\"", fault);
            Assert.DoesNotContain("the app crashed", host.Output);
        }

        /// <summary>The host fed step by step, so the board's keys come between its commands.</summary>
        sealed class Host : IDisposable
        {
            readonly Process process;
            readonly StringBuilder output = new StringBuilder();
            readonly string data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            int synced;

            public Host(string apiUrl)
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Wolf.sln")))
                    dir = dir.Parent;
                var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
                var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
                foreach (var arg in new[] { Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll"),
                                            "--api", apiUrl, "--data", data })
                    start.ArgumentList.Add(arg);
                process = Process.Start(start);
                process.OutputDataReceived += (s, e) =>
                {
                    lock (output)
                        output.AppendLine(e.Data);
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
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Flush();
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

            public void Dispose()
            {
                try
                {
                    Send("quit");
                    if (!process.WaitForExit(30000))
                        process.Kill(true);
                }
                catch (Exception)
                {
                    // the host already ended
                }
                process.Dispose();
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }
    }
}
