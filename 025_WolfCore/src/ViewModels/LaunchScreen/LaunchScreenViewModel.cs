/*
 * Decides which screen follows launch and registers the app-link handler. When the view is shown,
 * it clears cached workouts if the wipe flag is set, registers the link handler on the first
 * showing only, and then marks initialization complete. NavigateToNextScreen acts once per
 * instance: it starts a reconnect to the cached console, then DetermineNextNavigation chooses the
 * onboarding wall, the login screen or the logged-in path. HandleLoggedInUser refreshes the user
 * through GetCurrentUser and falls back to the cached user when that fails, unless the token is
 * missing or expired. The launch screen closes afterwards unless the dashboard has never been
 * shown.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Refit;
using Shire.Core.Ble.Connection;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.ViewModels.LaunchScreen
{
  public class LaunchScreenViewModel: BaseViewModel, ISingletonScreen
  {
    public enum LaunchScreenDestination
    {
      Default,
      Wall
    }

    public class NavObject
    {
      public LaunchScreenDestination Destination { get; set; }
      public bool ShouldBleShowWall { get; set; }
    }

    const string Tag = "LaunchScreen";
    /// <summary>
    /// Set by NavigateToNextScreen so that later calls return at once; nothing resets it.
    /// </summary>
    bool startedNavigation;
    string externalUriString;

    readonly bool isBuiltIn;
    readonly IConnectivity connectivity;
    readonly IFenrevioApiService fenrevioApi;
    readonly IBleConsoleService bleConsoleService;
    readonly IFeatureFlagManager featureFlagManager;
    LaunchScreenDestination destination = LaunchScreenDestination.Default;
    /// <summary>
    /// Cleared only on the path where the dashboard has never been shown, which keeps the launch
    /// screen open after navigation.
    /// </summary>
    bool shouldAutoClose = true;
    public readonly BooleanCycle InitializationComplete = new BooleanCycle(false);

    public LaunchScreenViewModel(ILocalSettings localSettings, IConnectivity connectivity, IFenrevioApiService fenrevioApi, IFeatureFlagManager featureFlagManager)
      : base (localSettings)
    {
      this.connectivity = connectivity;
      this.fenrevioApi = fenrevioApi;
      // TryResolve leaves bleConsoleService null when no implementation is registered, which is
      // why every use goes through "?.".
      Mvx.TryResolve(out bleConsoleService);
      isBuiltIn = localSettings.IsBuiltIn;
      this.featureFlagManager = featureFlagManager;
    }

    public void Init(NavObject nav)
    {
      // ShouldBleShowWall overrides Destination: for example, {Destination = Default,
      // ShouldBleShowWall = true} yields Wall.
      destination = nav.ShouldBleShowWall ? LaunchScreenDestination.Wall : nav.Destination;
      if (destination != LaunchScreenDestination.Default)
      {
        Log.Trace(Tag, $"{nameof(LaunchScreenViewModel)}: Custom destination = {destination}");
      }
    }

    public override async Task OnViewShown()
    {
      await base.OnViewShown();
      if (localSettings.WipeWorkouts)
      {
        Log.Trace(Tag, "Wiping workouts");
        // ToTask turns the cache's observable into an awaitable task. The flag is cleared only
        // after invalidation completes, so if invalidation throws, the flag stays set for the next
        // show.
        await fenrevioApi.Cache.InvalidateAllObjects<Workout>().ToTask();
        localSettings.WipeWorkouts = false;
      }

      try
      {
        // The handler is registered only before the first SetTrue; later showings skip straight to
        // SetTrue.
        if (!InitializationComplete.Value)
        {
          var appLinking = Mvx.Resolve<IAppLinking>();
          appLinking?.Init("ifitcardio",
            _ => true,
            OpenViewModelForRequest);
        }
      }
      catch (Exception e)
      {
        Log.Error(Tag, $"Exception getting {nameof(IAppLinking)} implementation.", e);
      }

      InitializationComplete.SetTrue();
    }

    bool OpenViewModelForRequest(Uri uri)
    {
      try
      {
        // The check runs backwards: it passes when the lower-cased scheme is a prefix of
        // "ifitcardio", so a scheme such as "fenrevio" also matches.
        if ("ifitcardio".StartsWith(uri.Scheme.ToLowerInvariant()))
        {
          // Takes the text after the first '?', splits it on '&' and '=', keeps only parts with
          // exactly one '=' and unescapes both sides. For example, "?id=42&isFeed=true" gives {id:
          // "42", isFeed: "true"}. A repeated key makes ToDictionary throw, and the catch below
          // handles it.
          var querystring =
            uri.Query.Substring(uri.Query.IndexOf('?') + 1)
               .Split('&')
               .Select(o => o.Split('='))
               .Where(items => items.Count() == 2)
               .ToDictionary(pair => Uri.UnescapeDataString(pair[0]),
                             pair => Uri.UnescapeDataString(pair[1]));

          string wolfIsOpen, feedIsOpen;
          querystring.TryGetValue("isWolf", out wolfIsOpen);
          querystring.TryGetValue("isFeed", out feedIsOpen);

          // querystring["id"] throws when id is absent, so the method logs the error and returns
          // false. FromFeed and FromWolf are true only for the exact lowercase value "true".
          var logScreenNavObject = new BaseLogScreenViewModel.LogScreenNavObject
          {
            ActivityLogId = querystring["id"],
            FromFeed = feedIsOpen == "true",
            FromWolf = wolfIsOpen == "true"
          };
          if (!ShowLogScreen(logScreenNavObject))
          {
            ShowSimpleInternetErrorDialog();
          }
          // Reports the link as handled even when the log screen could not be shown and the error
          // dialog appeared instead.
          return true;
        }
      }
      catch (Exception e)
      {
        Log.Fatal(Tag, $"Error handling app link request in {nameof(OpenViewModelForRequest)}()", e);
      }

      return false;
    }

    void ConnectMockDevice()
    {
      // "!= true" also treats a null list of saved ids as empty.
      if (!isBuiltIn && localSettings.SavedBleMachineIds?.Any() != true) // has no cached console ids
      {
        var device = MockDevice.MockTreadmillFactory("R2D2");
        bleConsoleService?.Connect(device, 45);
      }
    }

    public async Task NavigateToNextScreen(string externalUriString = null)
    {
      if (startedNavigation)
        return;

      this.externalUriString = externalUriString;

      startedNavigation = true;
      // The reconnect is not awaited; navigation is decided while it runs.
      bleConsoleService?.ConnectToCachedConsole();
      await DetermineNextNavigation();

      if (shouldAutoClose)
      {
        DoClose();

        if (localSettings.IsBuiltIn)
        {
          RequestEnableBluetooth(false);
        }
      }
    }

    async Task DetermineNextNavigation()
    {
      if (!isBuiltIn)
      {
        // On non-built-in devices, Wall goes to onboarding with the stack cleared and skips the
        // login check.
        switch (destination)
        {
          case LaunchScreenDestination.Wall:
            ShowViewModel<OnboardingWallViewModel>(null, ShireViewParams.ClearStackToRequested(), null);
            return;
          default:
            break;
        }
      }

      Log.Trace(Tag, $"Has logged in user: {fenrevioApi.HasLoggedInUser}");

      if (fenrevioApi.HasLoggedInUser)
      {
        await HandleLoggedInUser();
      }
      else
      {
        ShowLoginViewModel();
      }
    }

    async Task<bool> IsLoggingOutDueToFailedUserUpdate()
    {
      // A token that is present and unexpired keeps the session, and the caller goes on with the
      // cached user.
      if (fenrevioApi.Token != null && !fenrevioApi.Token.IsExpired)
      {
        Log.Trace("Api", $"Failed to update user, but our token isn't expired");
        return false;
      }

      Log.Trace("Api", $"Failed to update user and our token is expired, so we're logging the user out");
      // Logout(true) is followed by the login screen; returning true tells HandleLoggedInUser to
      // stop.
      await fenrevioApi.Logout(true);
      ShowLoginViewModel();
      return true;
    }

    async Task HandleLoggedInUser()
    {
      // Kept as the fallback if GetCurrentUser throws.
      var currentUser = fenrevioApi.CurrentlyAuthenticatedUser;

      try
      {
        currentUser = await GetCurrentUser();
      }
      catch (Exception e)
      {
        Log.Trace(Tag, $"Exception getting user details {e}");

        // Only network failures and 401 responses can log the user out; any other exception goes
        // straight to the cached user.
        switch (e)
        {
          case HttpRequestException _:
            if (await IsLoggingOutDueToFailedUserUpdate())
            {
              return;
            }
            break;
          case ApiException ae when ae.StatusCode == HttpStatusCode.Unauthorized:
            if (await IsLoggingOutDueToFailedUserUpdate())
            {
              return;
            }
            break;
        }
        Log.Trace(Tag, $"Using cached user");
      }

      // "!= true" also treats a null Premium as non-premium.
      if (currentUser.Premium != true)
      {
        if (isBuiltIn)
          NavigateToDashboardViewModel();
        else
          ShowMarketingPage(fenrevioApi.CurrentlyAuthenticatedUser?.Email);
      }
      else
      {
        if (!isBuiltIn)
        {
          // Premium users on non-built-in devices go to personalization when the birthday is
          // invalid or onboarding is not recorded for this user id.
          if (!currentUser.BirthdayIsValid || !localSettings.HasCompletedOnboarding(currentUser.Id))
          {
            ShowViewModel<OnboardingPersonalizationViewModel>();
            return;
          }
        }
        if (!localSettings.DashboardShownOnce)
        {
          // The launch screen stays open here, because PresentNextViewToLoggedInUser may hand off
          // to a deep link.
          shouldAutoClose = false;
          PresentNextViewToLoggedInUser(externalUriString);
          return;
        }
        NavigateToDashboardViewModel();
      }
    }

    void PresentNextViewToLoggedInUser(string deepLinkUriString = null)
    {
      // The caller passes externalUriString itself, so the deep link opens only when
      // NavigateToNextScreen received a URI.
      if (externalUriString != null && deepLinkUriString != null)
      {
        IAppLinking appLinking;
        if (Mvx.TryResolve(out appLinking))
        {
          appLinking.OpenLinkUrl(deepLinkUriString);
          return;
        }
        Log.Trace(Tag, $"Unable to resolve {nameof(IAppLinking)} service when loading deep link URL: {deepLinkUriString}. Loading Dashboard instead.");
        NavigateToDashboardViewModel();
      }
      else
      {
        NavigateToDashboardViewModel();
      }
    }

    async Task<User> GetCurrentUser()
    {
      var currentUser = fenrevioApi.CurrentlyAuthenticatedUser;

      // When offline, the cached user stands, although the renewal check below may still replace
      // it.
      if (connectivity.IsConnected)
      {
        currentUser = await User.GetMe(fenrevioApi);
      }

      // For a non-premium user, the renewal check runs; a true result refetches the user so
      // Premium reflects the renewal. An ApiException is ignored and other errors are logged, and
      // in both cases the user obtained before the check is returned.
      if (currentUser.Premium != true)
      {
        try
        {
          if (await RenewalStatus.CheckStatus(fenrevioApi))
          {
            currentUser = await User.GetMe(fenrevioApi);
          }
        }
        catch (ApiException)
        {
        }
        catch (Exception e)
        {
          Log.Error(Tag, $"Error checking subscription status on startup", e);
        }
      }

      return currentUser;
    }
  }
}
