/*
 * Abstract launcher whose subclasses fill a map from LaunchableApp values to action strings and
 * launch apps either by enum value or by raw action string.
 */
using System.Collections.Generic;
using Shire.Core.Util;

namespace Shire.Core.Services
{
    public abstract class AppLauncherBase : IAppLauncherService
    {
        protected Dictionary<LaunchableApp, string> ApplicationActions { get; set; }

        /// <summary>
        /// ApplicationActions must be assigned before this runs; an app with no entry gives null
        /// rather than an exception.
        /// </summary>
        protected string ActionStringFromApplicationValue(LaunchableApp app)
        {
            if (ApplicationActions.TryGetValue(app, out var applicationActionValue))
            {
                return applicationActionValue;
            }

            return null;
        }

        public abstract void LaunchApp(LaunchableApp app);

        public abstract void LaunchApp(string action);
    }
}
