/*
 * Carries the old and new value of one change for any value type.
 */
namespace Shire.Core.FitPro.Console
{
  public class GenericStateChange<T> where T : struct
  {
    public T Old { get; set; }

    public T Current { get; set; }

    public GenericStateChange(T old, T current)
    {
      Old = old;
      Current = current;
    }
  }
}
