/*
 * Implements the core broadcast service on Android: each call builds a new language broadcast and
 * sends it through the context supplied at construction.
 */
using Android.Content;
using Wolf.Android.Services.Broadcast.Broadcasts;
using Wolf.Core.Services.Broadcast;
using LanguageBroadcast = Wolf.Android.Services.Broadcast.Broadcasts.SetLanguageBroadcast;

namespace Wolf.Android.Services.Broadcast
{
  public class SendBroadcastService
    : ISendBroadcastService
  {
    private readonly Context context;

    public SendBroadcastService(Context context)
    {
      this.context = context;
    }

    public void SetLanguage(string languageCode)
    {
      var broadcast = new LanguageBroadcast(languageCode);
      broadcast.SendBroadcast(context);
    }
  }
}
