using System;
using System.Diagnostics;
using NLog;
using NLog.Config;

namespace fenreVio.Logger.Android
{
    /// <summary>
    /// The app's logger on Android: each line goes to the NLog targets of its rules, with its tag and the time since
    /// the process started in the "tag" and "uptime" variables the layouts read.
    /// </summary>
    public class Logger : ILogger
    {
        protected const string TagVarKey = "tag";
        protected const string UptimeVarKey = "uptime";

        static readonly Stopwatch uptime = Stopwatch.StartNew();

        protected readonly global::NLog.Logger logger;
        protected readonly LoggingConfiguration config;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Logger(params NLogRule[] rules)
        {
            config = new LoggingConfiguration();
            foreach (var rule in rules)
            {
                if (rule?.Target == null)
                    continue;
                config.AddTarget(rule.Target);
                config.LoggingRules.Add(new LoggingRule(rule.LoggerNamePattern, NLogRule.ToNLogLevel(rule.MinLevel), NLogRule.ToNLogLevel(rule.MaxLevel), rule.Target));
            }

            // Replaces the process-wide NLog configuration: the last Logger made decides the rules.
            LogManager.Configuration = config;
            logger = LogManager.GetCurrentClassLogger();
        }

        public virtual void Log(LogLevel level, string tag, string text, Exception exception = null)
        {
            var logEvent = new LogEventInfo(NLogRule.ToNLogLevel(level), logger.Name, text) { Exception = exception };
            lock (config)
            {
                config.Variables[TagVarKey] = tag ?? string.Empty;
                config.Variables[UptimeVarKey] = uptime.Elapsed.ToString(@"d\.hh\:mm\:ss");
                logger.Log(logEvent);
            }
        }
    }
}
