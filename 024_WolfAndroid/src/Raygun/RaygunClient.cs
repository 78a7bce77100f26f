/*
 * Sets up the Raygun crash-reporting client and attaches its real user monitoring pulse to the
 * app's current activity. If no activity exists at setup, it waits through Xamarin.Essentials for
 * the next created activity, attaches the pulse then and unhooks itself after that one use. It
 * also adds an ANR grouping key and stamps outgoing reports with the device's Bluetooth adapter
 * name.
 */
using fenreVio.Logger;
using fenreVio.Raygun.Android;
using Mindscape.Raygun4Net;
using Shire.Android.Util;
using Shire.Core.Services;
using Xamarin.Essentials;
using AndroidBluetoothAdapter = Android.Bluetooth.BluetoothAdapter;

namespace Wolf.Android.Raygun
{
  public class RaygunClient
    : BaseRaygunClient
  {
    private const string Tag               = "Raygun";
    private const string UnknownDeviceName = "Unknown";

    public override string FullAppVersion { get; }

    public RaygunClient(IAppVersionService appVersionService)
    {
      // The app version is read once at construction.
      FullAppVersion = appVersionService.MainAppVersionInfo.FullAppVersion;
    }

    public override void SetupAndAttachPulse(string clientId)
    {
      Log.Trace(Tag, "Initializing Wolf Raygun client");
      // Any failure during setup is logged and swallowed, so startup goes on without the pulse.
      try
      {
        Mindscape.Raygun4Net.RaygunClient.Initialize(clientId);
        if (Platform.CurrentActivity != null)
        {
          Log.Trace(Tag, "Current Activity Is Not Null, Setting RUM pulse.");
          Mindscape.Raygun4Net.RaygunClient.Current.AttachPulse(Platform.CurrentActivity);
        }
        else
        {
          Log.Trace(Tag, "Current Activity Is Null, Will Set RUM pulse at a later point.");
          // Unsubscribing first prevents a second handler when setup runs again before an activity
          // appears.
          Platform.ActivityStateChanged -= OnCurrentOnActivityStateChanged;
          Platform.ActivityStateChanged += OnCurrentOnActivityStateChanged;
        }

        Mindscape.Raygun4Net.RaygunClient.Current.CustomGroupingKey += fenreVioAnrErrorUtil.AnrErrorGroupingKey;
      }
      catch (System.Exception ex)
      {
        Log.Error(Tag, "couldn't attach pulse", ex);
      }
    }

    private static void OnCurrentOnActivityStateChanged(object sender, ActivityStateChangedEventArgs e)
    {
      // Only a Created transition attaches the pulse; other states leave the handler subscribed.
      if (e.State != ActivityState.Created)
      {
        return;
      }

      Log.Trace(Tag, "Current Activity Has Been Set, Setting RUM pulse.");
      Mindscape.Raygun4Net.RaygunClient.Current.AttachPulse(Platform.CurrentActivity);
      Platform.ActivityStateChanged -= OnCurrentOnActivityStateChanged;
    }

    protected override void ClientOnSendingMessage(object sender, RaygunSendingMessageEventArgs e)
    {
      if (e?.Message?.Details != null)
      {
        // The Bluetooth adapter name is used as the machine name; with no adapter or no name the
        // report says Unknown.
        e.Message.Details.MachineName = AndroidBluetoothAdapter.DefaultAdapter?.Name ?? UnknownDeviceName;
      }

      base.ClientOnSendingMessage(sender, e);
    }
  }
}
