using System;

namespace Wolf.Android.Controls.MvxBindings
{
    /// <summary>Runs an action whose failure does not matter to the caller (e.g. a Java object's release).</summary>
    public static class ActionExtensions
    {
        public static void IgnoreExceptions(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
                // the caller has nothing to do about it
            }
        }
    }
}
