using System;

namespace Shire.Android.Util
{
    /// <summary>
    /// A Java runnable that runs a .NET action (for animators' start/end actions, handlers and views' Post).
    /// </summary>
    public class AndroidRunnable : Java.Lang.Object, Java.Lang.IRunnable
    {
        private readonly Action action;

        public AndroidRunnable(Action action)
        {
            this.action = action;
        }

        public void Run() => action?.Invoke();
    }
}
