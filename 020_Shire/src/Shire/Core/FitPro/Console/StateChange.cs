/*
 * Carries the old and new console state of one transition; StateChangeFilter republishes these.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;

namespace Shire.Core.FitPro.Console
{
  public class StateChange
  {
    public ConsoleState Old { get; set; }

    public ConsoleState Current { get; set; }

    public StateChange(ConsoleState old, ConsoleState current)
    {
      Old = old;
      Current = current;
    }
  }
}
