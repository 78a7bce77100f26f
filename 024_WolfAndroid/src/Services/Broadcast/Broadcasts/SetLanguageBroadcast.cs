/*
 * Broadcast that announces a language change, carrying the language code as its only extra under
 * the key language.
 */
using System.Collections.Generic;

namespace Wolf.Android.Services.Broadcast.Broadcasts
{
  public class SetLanguageBroadcast
    : Broadcast
  {
    protected override string Action
      => "com.fenrevio.eru.SET_LANGUAGE";

    protected sealed override Dictionary<string, string> Extras { get; set; }

    public SetLanguageBroadcast(string languageCode)
    {
      Extras = new Dictionary<string, string>();
      Extras.Add("language", languageCode);
    }
  }
}
