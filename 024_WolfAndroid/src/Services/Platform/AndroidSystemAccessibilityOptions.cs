/*
 * Reports whether system closed captions are enabled, using a CaptioningManager that is fetched on
 * the main thread.
 */
using MvvmCross.Platform.Core;
using Wolf.Core.Services.Platform;

namespace Wolf.Android.Services.Platform
{
  public class AndroidSystemAccessibilityOptions
    : ISystemAccessibilityOptions
  {
    private global::Android.Views.Accessibility.CaptioningManager captioningManager;

    public AndroidSystemAccessibilityOptions(IMvxMainThreadDispatcher mvxMainThreadDispatcher)
    {
      mvxMainThreadDispatcher.RequestMainThreadAction(() =>
      {
        Java.Lang.Object captionStyle = global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.CaptioningService);
        captioningManager = captionStyle as global::Android.Views.Accessibility.CaptioningManager;
      });
    }

    public bool IsClosedCaptionsOn
      => GetClosedCaptionsOn();

    /// <summary>
    /// Returns false until the dispatched action has stored the manager, and also when the service
    /// is unavailable.
    /// </summary>
    private bool GetClosedCaptionsOn()
      => captioningManager?.IsEnabled == true;
  }
}
