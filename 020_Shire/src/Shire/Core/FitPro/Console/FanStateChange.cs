/*
 * Carries the old and new fan state of one fan-state change.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.DataObjects;

namespace Shire.Core.FitPro.Console
{
  public class FanStateChange
  {
    public FanState Old { get; set; }

    public FanState Current { get; set; }

    public FanStateChange(FanState old, FanState current)
    {
      Old = old;
      Current = current;
    }
  }
}
