/*
 * Base for one-way Android broadcasts: a subclass supplies the action and string extras, and
 * SendBroadcast turns them into one Intent sent through the given context.
 */
using System.Collections.Generic;
using Android.Content;

namespace Wolf.Android.Services.Broadcast
{
  public abstract class Broadcast
  {
    protected abstract string Action { get; }

    protected abstract Dictionary<string, string> Extras { get; set; }

    public void SendBroadcast(Context context)
    {
      context.SendBroadcast(GetIntent());
    }

    private Intent GetIntent()
    {
      var intent = new Intent(Action);
      // Extras must not be null; each pair becomes a string extra.
      foreach (var extra in Extras)
      {
        intent.PutExtra(extra.Key, extra.Value);
      }

      return intent;
    }
  }
}
