/*
 * Turns crash reports into analytics events, as extension methods on ICoreAnalytics that keep no
 * state. ReportRaygunUpload builds properties from the exception's message and type, copies the
 * Data entries of an ANR error as strings, adds the console UUID, and posts under a name that
 * EventName picks from the exception type and tags. ReportFailedRaygunReport walks the reported
 * exception and the exception that broke the report down to their innermost inner exceptions. It
 * then posts both messages and types under one fixed name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.Util;

namespace Shire.Core.Analytics
{
    public static class RaygunAnalytics
    {
        private const string Prefix = "Raygun Report: ";
        private const string AndroidNotResponding = Prefix + "Android Not Responding";
        private const string AppCrash = Prefix + "App Crash";
        private const string RenderProcessorError = Prefix + "Render Processor Error";
        private const string ManualError = Prefix + "Manual Error";
        private const string TaskException = Prefix + "Task Exception";
        private const string RaygunFailed = Prefix + "Failed Raygun Report";

        /// <summary>
        /// The first match wins, in this order: the ANR exception type, then the
        /// RenderProcessorError, Manual and UnobservedTaskException tags. Anything else is
        /// AppCrash. For example, tags holding both Manual and UnobservedTaskException give
        /// ManualError.
        /// </summary>
        private static string EventName(Exception exception, IList<string> tags)
        {
            if (exception is fenreVioAnrError)
            {
                return AndroidNotResponding;
            }

            if (tags.Contains(RaygunTag.RenderProcessorError))
            {
                return RenderProcessorError;
            }

            if (tags.Contains(RaygunTag.Manual))
            {
                return ManualError;
            }

            if (tags.Contains(RaygunTag.UnobservedTaskException))
            {
                return TaskException;
            }

            return AppCrash;
        }

        public static Task ReportRaygunUpload(this ICoreAnalytics analytics, Exception exception, IList<string> tags)
        {
            var dict = PropertiesForRaygunEvent(exception);
            // Data entries are copied only for the ANR error type. A Data key whose text is
            // "message" or "exception" makes Add throw, since those keys are already present.
            if (exception is fenreVioAnrError anrError && exception.Data.Count > 0)
            {
                foreach (var pair in exception.Data)
                {
                    // Keys and values are turned into text through "{0}"; a null value becomes an
                    // empty string.
                    dict.Add(string.Format("{0}", ((System.Collections.DictionaryEntry)pair).Key), string.Format("{0}", ((System.Collections.DictionaryEntry)pair).Value));
                }
            }

            analytics.AddConsoleUUID(dict);

            return analytics.PostEvent(EventName(exception, tags), dict);
        }

        private static Dictionary<string, object> PropertiesForRaygunEvent(Exception exception)
        {
            return new Dictionary<string, object>
            {
                { "message", exception.Message },
                { "exception", exception.GetType().ToString() }
            };
        }

        /// <summary>
        /// Steps down both inner-exception chains together until neither has an inner exception,
        /// then records only the two innermost exceptions, so outer messages are dropped. For
        /// example, exception A with inner B and failedException X with no inner leads to a call
        /// with (B, X), which yields B's and X's message and type. Each call shortens at least one
        /// chain, so the recursion ends.
        /// </summary>
        private static Dictionary<string, object> PropertiesForRaygunEvent(Exception exception, Exception failedException)
        {
            if (exception.InnerException != null)
            {
                return failedException.InnerException != null
                    ? PropertiesForRaygunEvent(exception.InnerException, failedException.InnerException)
                    : PropertiesForRaygunEvent(exception.InnerException, failedException);
            }

            if (failedException.InnerException != null)
                return PropertiesForRaygunEvent(exception, failedException.InnerException);

            var dict = new Dictionary<string, object>
            {
                { "message", exception.Message },
                { "exception", exception.GetType().ToString() },
                { "failedRaygunReportMessage", failedException.Message },
                { "failedRaygunReportException", failedException.GetType().ToString() }
            };
            return dict;
        }

        /// <summary>
        /// The event name is always RaygunFailed, whatever the tags hold.
        /// </summary>
        public static Task ReportFailedRaygunReport(this ICoreAnalytics analytics, Exception exception, IList<string> tags, Exception failedException)
        {
            var dict = PropertiesForRaygunEvent(exception, failedException);

            analytics.AddConsoleUUID(dict);

            return analytics.PostEvent(RaygunFailed, dict);
        }
    }
}
