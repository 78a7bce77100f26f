using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Api;

namespace Wolf.Core
{
    /// <summary>
    /// Base for platform launchers; each subclass maps every LaunchableApp it supports to an action
    /// string.
    /// </summary>
    public abstract class AppLauncherBase : IAppLauncherService
    {
        protected List<Tuple<LaunchableApp, string>> ApplicationActions { get; set; }

        /// <summary>
        /// Subclasses should implement this to populate the <see cref="ApplicationActions"/>
        /// list with the representations for each of the supported applications.
        /// </summary>
        protected abstract void SetupAppsList();

        /// <summary>
        /// SetupAppsList runs from this constructor, before the subclass constructor body, so
        /// subclass fields assigned there are not yet set.
        /// </summary>
        public AppLauncherBase()
        {
            SetupAppsList();
        }

        /// <summary>
        /// Passes control to the platform-specific receiving app to launch the <see cref="LaunchableApp"/>
        /// as a new <see cref="Android.App.Activity"/>.
        /// </summary>
        /// <param name="app">App to launch.</param>
        public virtual void LaunchApp(LaunchableApp app)
        {
        }

        /// <summary>
        /// Passes control to the platform-specific receiving app to launch the action request on
        /// as a new <see cref="Android.App.Activity"/>.
        /// </summary>
        /// <param name="action">App to launch.</param>
        public virtual void LaunchApp(string action)
        {
        }

        /// <summary>
        /// The app must have an entry in ApplicationActions; the first matching entry wins if there
        /// are duplicates.
        /// </summary>
        protected string ActionStringFromApplicationValue(LaunchableApp app)
        {
            return ApplicationActions.FirstOrDefault(x => x.Item1.Equals(app)).Item2; 
        }
    }
}
