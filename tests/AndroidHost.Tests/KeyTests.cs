using System;
using System.IO;
using System.Threading;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Through the host: on the dashboard, the simulator's safety key pulled and put back, then a
    /// console fault (the board stops answering); a fault in a workout too.</summary>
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
            using var host = new HostSession(api.Url);

            host.Run(HostRun.ToDashboard(board.Port, "click ok_btn"));
            host.Sync("dashboard");
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", host.Output);

            board.Input("key out");
            host.WaitFor("Showing dialog Wolf.Core.ViewModels.SafetyKey.SafetyKeyDialogViewModel");
            host.Send("wait 1", "screen");
            var keyOut = host.Sync("key-out");
            Assert.Contains("fragment Wolf.Android.Views.Dialogs.SafetyKey.SafetyKeyDialogView shown", keyOut);
            Assert.Contains("title_label  FenrevioTextView  shown  \"Safety Key Removed\"", keyOut);

            board.Input("key in");
            host.WaitFor("closing view model Wolf.Core.ViewModels.SafetyKey.SafetyKeyDialogViewModel");
            host.Send("wait 1", "screen");
            var keyIn = host.Sync("key-in");
            Assert.Contains("closing view model Wolf.Core.ViewModels.SafetyKey.SafetyKeyDialogViewModel", keyIn);
            Assert.DoesNotContain("SafetyKeyDialogView shown", keyIn);

            // the app reports the fault once three replies are lost within its decay (each a second apart): the test waits for that
            // report, not a fixed time, then for the dialog the app shows 5 s later (FatalityHandler: none if the console
            // answers again)
            board.Input("fault");
            host.WaitFor("3 console replies lost");
            host.Run("waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView", "screen");
            var fault = host.Sync("fault");
            Assert.Contains("title_view  FenrevioTextView  shown  \"EQUIPMENT ERROR\"", fault);
            Assert.Contains("description_view  FenrevioTextView  shown  \"Lost communication with the console\"", fault);
            // one loss, one dialog: closed, no other comes in the app's 5 s (each reply lost after the third came as one more)
            host.Send("click ok_btn", "wait 8", "screen");
            Assert.DoesNotContain("title_view  FenrevioTextView  shown  \"EQUIPMENT ERROR\"", host.Sync("closed"));
            Assert.DoesNotContain("the app crashed", host.Output);
        }

        [Fact]
        public void AConsoleLostInAWorkoutShowsTheReconnectBannersCountdown()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            using var host = new HostSession(api.Url);
            host.Run(HostRun.ToDashboard(board.Port, "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-1\",\"tileIndex\":\"0\"}",
                     "waitfor: PreWorkoutView is being resumed", "wait 3", "click startTextView", "waitfor: Waiting for user to press treadmill start button"));
            Thread.Sleep(2000);
            board.Input("start");
            host.Run("waitfor: InWorkoutView is being resumed", "wait 3");
            board.Input("fault");
            host.WaitFor("3 console replies lost");
            host.Run("waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView",
                     "click ok_btn", "wait 1", "screen");
            // the tablet's banner shows the 600 s the workout has left to reconnect (m:ss), counting down
            int Left(string screen)
            {
                var m = System.Text.RegularExpressions.Regex.Match(screen, "workout_ends_timer  FenrevioTextView  shown  \"(\\d+):(\\d\\d)\"");
                Assert.True(m.Success, "the reconnect banner shows no time left");
                return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
            }
            var first = Left(host.Sync("banner"));
            host.Send("wait 3", "screen");
            Assert.InRange(Left(host.Sync("later")), 1, first - 1);
        }

        [Fact]
        public void AWorkoutStartedFromItsPageWithTheSafetyKeyOutAsksForTheKey()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var data = HostRun.NewDataFolder();
            Directory.CreateDirectory(data);
            var flags = Path.Combine(data, "flags.json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"WolfWorkoutsWebviewUrl\": \"{api.Url}web/workouts/\"}}");
            board.Input("key out");

            // the pre-workout page's Start with the key out: the app asks for the key (the console reports Dmk) and starts nothing
            var output = HostRun.OutputWith(data, api.Url, new[] { "--flags", flags }, HostRun.ToDashboard(board.Port,
                "js {\"methodName\":\"RunBehavior\",\"key\":\"ShowDetails\",\"Id\":\"w-hill-1\",\"ReferralSource\":\"dashboard\"}",
                "waitfor: PreWorkoutWebviewView is being resumed", "wait 2", "js {\"methodName\":\"RunBehavior\",\"key\":\"StartWorkout\",\"workoutId\":\"w-hill-1\"}",
                "wait 4", "screen", "quit"));

            Assert.Contains("description_view  FenrevioTextView  shown  \"Attach the safety key to begin your workout.\"", output);
            Assert.Contains("cancel_btn  FenrevioTextView  shown  \"NO\"", output);
            Assert.DoesNotContain("the app crashed", output);
            Directory.Delete(data, true);
        }
    }
}
