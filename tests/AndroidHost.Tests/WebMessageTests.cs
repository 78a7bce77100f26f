using System.IO;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Through the host: with the virtual console paired, the dashboard page's messages open
    /// the native screens they ask for, with the workouts of the API stand-in, and the paths they name (a log from
    /// history, shared, deleted); on the
    /// draw-a-route screen, taps on the map make a route.</summary>
    public class WebMessageTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public WebMessageTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void TheDashboardPagesMessagesOpenThePreWorkoutAndTheProgramScreens()
        {
            using var board = new TreadmillBoard();
            board.Start(0);

            // the log screen's and the feed's pages too, as the flag server gives them
            var data = HostRun.NewDataFolder();
            Directory.CreateDirectory(data);
            var flags = Path.Combine(data, "flags.json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"LogScreenWebviewV2Url\": \"{api.Url}web/log\", \"SSOFeed\": \"{api.Url}web/feed\", \"WolfAthenaeumWebViewUrl\": \"{api.Url}library\", \"UseAthenaeumWebViewFilter\": true}}");

            // Once the console polls, each command runs the main loop its full 10 s: few commands after the pairing.
            var output = HostRun.OutputWith(data, api.Url, new[] { "--flags", flags }, HostRun.ToDashboard(board.Port, "click cancel_btn",
                "click dashboard_calendar_button_and_label", "waitfor: host: start Wolf.Android.Views.Feed.FeedView", "back", "waitfor: [Trace:Dashboard] OnViewShown done",
                "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-1\",\"tileIndex\":\"0\"}", "screen", "back",
                // a favourite marked on a workout's pre-workout screen: the favourites tile lists it
                "waitfor: [Trace:Dashboard] OnViewShown done", "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-2\",\"tileIndex\":\"1\"}",
                "waitfor: PreWorkoutView is being resumed", "wait 3", "click favoriteWidget", "wait 3", "back", "waitfor: [Trace:Dashboard] OnViewShown done",
                "js {\"methodName\":\"FavoritesClicked\"}", "waitfor: FavoritesView is being resumed", "wait 3", "screen", "back", "waitfor: [Trace:Dashboard] OnViewShown done",
                "js {\"methodName\":\"Library\"}", "screen", "back",
                // a search path: the library page at its search, the title the page sets shown in its toolbar
                "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPath\",\"path\":\"/library?duration=10-20\"}", "waitfor: LibraryAthenaeumView is being resumed",
                "js {\"methodName\":\"SetToolbarTitle\",\"title\":\"Results\",\"buttonStyle\":\"back\",\"searchIsVisible\":\"true\"}", "screen", "click toolbarRightImageButton", "back", "waitfor: [Trace:Dashboard] OnViewShown done",
                "js {\"methodName\":\"ProgramClicked\",\"description\":\"Hill Program\",\"isAvailable\":\"true\"}", "screen", "back",
                "js {\"methodName\":\"DrawMap\"}", "click cancel_btn", "text inputEditText logan", "wait 2", "screen",
                "click drawmapsearchbar_item_resulttext=River Trail, Logan, UT, USA", "wait 2", "touch mapview 960 540", "wait 2", "touch mapview 1360 540", "wait 2",
                "touch mapview 1360 140", "wait 3", "click saveButton", "wait 2", "screen", "back", "back",
                "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPath\",\"path\":\"/calendar\"}", "waitfor: FeedView is being resumed",
                "js {\"methodName\":\"FeedItemSelected\",\"appDeepLink\":\"ifitcardio://log?id=log-100\",\"isHistorical\":\"true\",\"feedItemId\":\"log-100\"}",
                "waitfor: MainApplication] LogScreenView is being resumed", "wait 2",
                "js {\"methodName\":\"logViewShareWorkout\",\"provider\":\"Twitter\"}", "wait 2", "screen", "back", "js {\"methodName\":\"logViewShareWorkout\",\"provider\":\"Twitter\"}", "wait 2", "back",
                "click log_screen_btn_header_menu", "screen", "click delete_workout", "click ok_btn",
                "waitfor: host: finish Wolf.Android.Views.LogScreen.LogScreenView", "back",
                "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPath\",\"path\":\"/liveworkout/abc123\"}", "quit"));

            // The toolbar's Calendar (a tablet's): the calendar's feed page, at the address its flag gives.
            Assert.Contains("Navigating from: DashboardViewModel to: FeedViewModel", output);
            Assert.Contains($"WVS stored url: {api.Url}web/feed", output);
            // A workout tile: the pre-workout screen with the workout's details and its estimate.
            Assert.Contains("host: start Wolf.Android.Views.PreWorkout.PreWorkoutView", output);
            Assert.Contains("txtviewtitle  FenrevioTextView  shown  \"Rolling Hills\"", output);
            Assert.Contains("descriptionView  FenrevioTextView  shown  \"Twenty minutes over gentle hills.\"", output);
            Assert.Matches("preworkout_summary_value  FenrevioTextView  shown  \"~[1-9][0-9]*\"", output);
            Assert.Matches("preworkout_summary_title  FenrevioTextView  shown  \"Route Distance\"\n.*\n *preworkout_summary_value  FenrevioTextView  shown  \"[0-9]+\\.[0-9]{2}\"", output);
            // The favourites (a workout of a type the list shows, w-hill-2), at the API stand-in and listed.
            Assert.Contains("w-hill-2", api.Store.Favorites("u1", "workouts"));
            Assert.Matches("activity Wolf.Android.Views.Favorites.FavoritesView\n(.*\n)*?  FavoritesGridView  MvxGridView  shown\n(    .*\n)*?    workoutNameLabel  FenrevioTextView  shown  \"Steep Climb\"", output);
            // The library (the tablet's): its categories, the console's groups, with their workouts' cards.
            Assert.Contains("host: start Wolf.Android.Views.Library.Tablet.LibraryView", output);
            Assert.Contains("categoryNameLabel  FenrevioTextView  shown  \"Hill Program\"", output);
            // The library page's search: its address, the title the page sets (Title, the toolbar's Text) and, with the filter's
            // flag, the search button it asks for shown.
            Assert.Contains("use key: " + api.Url + "library#/search", output);
            Assert.Matches("activity Wolf.Android.Views.Library.LibraryAthenaeumView\n((?!activity ).*\n)*?  toolbar  FenrevioToolbar  shown\n(    .*\n)*?    toolbarRightImageButton  ImageView  shown  image drawable/ic_search_black_18dp\n    toolbarTitleText  TextSwitcher  shown", output);
            Assert.DoesNotContain("host: click: toolbarRightImageButton", output);
            // A program: its workouts, from the console's "Hill Program" group.
            Assert.Contains("textView4  FenrevioTextView  shown  \"HILL PROGRAM\"", output);
            Assert.Contains("workoutNameLabel  FenrevioTextView  shown  \"Steep Climb\"", output);
            // Draw a route: a place searched (the maps services' place search, the seed's places) and picked from the search
            // box's suggestions moves the map there; three taps on the map (about 400 m apart at its latitude) make a route
            // that starts there (the save form's title, its reverse geocode), with its distance and elevation gain from the
            // maps services' directions and terrain (the API stand-in's seed).
            Assert.Contains("host: start Wolf.Android.Views.DrawMap.DrawMapView", output);
            Assert.Contains("drawmapsearchbar_item_resulttext  FenrevioTextView  shown  \"River Trail, Logan, UT, USA\"", output);
            Assert.Contains("workout_title_et  FenrevioEditTextView  shown  \"Logan\"", output);
            Assert.Matches("distance  FenrevioTextView  shown  \"0\\.[5-9]\"", output);
            Assert.Matches("verticalGain  FenrevioTextView  shown  \"[1-9][0-9]*\"", output);
            // The search box's progress bar is found, so the search's running state has a view to show it.
            Assert.DoesNotContain("target binding for CurrentTextSearching", output);
            // From history (the feed page's item): the log screen of the earlier log; its page's share on Twitter (no Twitter app
            // here) opens the tweet's web dialog, which Back closes, and the next share opens it again with no error
            Assert.Contains("fragment Shire.Android.Dialogs.TwitterShareDialogFragment", output);
            Assert.DoesNotContain("Share $Twitter error", output);
            // the log, deleted from its menu (its items named) at the API stand-in.
            Assert.Contains("popup menu:\n  repeat_workout  \"Repeat\"\n  delete_workout  \"Delete\"", output);
            Assert.Contains("Showed SimpleConfirmationDialog: DELETE WORKOUT?", output);
            Assert.Null(api.Store.ActivityLog("log-100"));
            // A live workout's path with live off (its flags not given): a new dashboard, which opens the public schedule page.
            Assert.Contains("Dashboard is showing an external URL: https://www.fitness-app.example/live-schedule", output);
            Assert.DoesNotContain("the app crashed", output);
            Directory.Delete(data, true);
        }

        [Fact]
        public void DetailsAskedForAWorkoutTheApiDoesNotHaveShowTheLoadErrorWhoseCloseGoesBack()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var data = HostRun.NewDataFolder();
            Directory.CreateDirectory(data);
            var flags = Path.Combine(data, "flags.json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"WolfWorkoutsWebviewUrl\": \"{api.Url}web/workouts/\"}}");

            // the page's details of an unknown workout: its page never answers, so the pre-workout page's load error comes
            var output = HostRun.OutputWith(data, api.Url, new[] { "--flags", flags }, HostRun.ToDashboard(board.Port,
                "js {\"methodName\":\"RunBehavior\",\"key\":\"ShowDetails\",\"Id\":\"w-nope\",\"ReferralSource\":\"dashboard\"}",
                "waitfor: Showed SimpleConfirmationDialog: Error / The workout details could not be loaded.", "click cancel_btn", "wait 3", "quit"));

            // its Close leaves the page for the dashboard (hidden, the dialog kept the user there with Retry alone)
            var error = output.IndexOf("The workout details could not be loaded.");
            Assert.True(output.IndexOf("host: finish Wolf.Android.Views.PreWorkout.PreWorkoutWebviewView", error) > 0, "Close did not leave the page");
            Assert.DoesNotContain("the app crashed", output);
            Directory.Delete(data, true);
        }
    }
}
