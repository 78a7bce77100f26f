/*
 * Tag strings that RaygunAnalytics.EventName looks for in a report's tag list to choose its event
 * name.
 */
namespace Shire.Core.Analytics
{
    public static class RaygunTag
    {
        public const string RenderProcessorError = "RenderProcessorError";
        public const string Manual = "Manual";
        public const string UnobservedTaskException = "UnobservedTaskException";
    }
}
