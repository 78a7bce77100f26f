using System;
using System.Collections.Generic;
using NLog;
using NLog.Targets;

namespace fenreVio.Raygun
{
    /// <summary>
    /// An NLog target that sends each line it gets (with its exception, or one made from the line) to Raygun.
    /// </summary>
    public static class RaygunTargetFactory
    {
        public static Target Create(IRaygunClient client, string layout)
        {
            return new RaygunTarget(client) { Name = nameof(RaygunTarget), Layout = layout };
        }

        private sealed class RaygunTarget : TargetWithLayout
        {
            private const string LogTag = "Log";
            private readonly IRaygunClient client;

            public RaygunTarget(IRaygunClient client)
            {
                this.client = client;
            }

            protected override void Write(LogEventInfo logEvent)
            {
                var message = RenderLogEvent(Layout, logEvent);
                var exception = logEvent.Exception ?? new Exception(message);
                client?.SendInBackground(exception, new List<string> { LogTag, logEvent.Level.Name }, new Dictionary<string, string> { ["message"] = message });
            }
        }
    }
}
