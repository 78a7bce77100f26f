/*
 * Builds an NLog configuration from the given rules, installs it, and logs through one NLog
 * logger. Before each line is written, the tag and the time elapsed since this type's static
 * stopwatch started are stored as configuration variables, so layouts can print them.
 */
using System;
using System.Diagnostics;
using NLog;
using NLog.Config;

namespace fenreVio.Logger.Android
{
    /// <summary>
    /// The Android logger: NLog with the rules the app gives (console, file, Raygun); each line carries its tag and
    /// the time since the process started in the layout variables "tag" and "uptime".
    /// </summary>
    public class Logger : ILogger
    {
        protected const string TagVarKey = "tag";
        protected const string UptimeVarKey = "uptime";

        private static readonly Stopwatch uptime = Stopwatch.StartNew();

        protected readonly global::NLog.Logger logger;
        protected readonly LoggingConfiguration config;
        private readonly object sync = new object();

        /// <summary>
        /// Not inlined, so that GetCurrentClassLogger, which reads the calling frame, names the
        /// logger after this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Logger(params NLogRule[] rules)
        {
            config = new LoggingConfiguration();
            foreach (var rule in rules)
            {
                // Rules without a target are skipped, and an unnamed target takes its type's name,
                // for example FileTarget.
                if (rule.Target == null)
                    continue;
                if (string.IsNullOrEmpty(rule.Target.Name))
                    rule.Target.Name = rule.Target.GetType().Name;
                config.AddTarget(rule.Target);
                var r = new LoggingRule(rule.LoggerNamePattern, NLogRule.ToNLogLevel(rule.MinLevel), NLogRule.ToNLogLevel(rule.MaxLevel), rule.Target);
                config.LoggingRules.Add(r);
            }

            // Replaces the process-wide NLog configuration.
            LogManager.Configuration = config;
            logger = LogManager.GetCurrentClassLogger();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Log(LogLevel level, string tag, string text, Exception exception = null)
        {
            // The lock keeps the variable updates and the write together, so a concurrent call on
            // this logger cannot change the tag in between.
            lock (sync)
            {
                var configuration = LogManager.Configuration ?? config;
                configuration.Variables[TagVarKey] = tag ?? string.Empty;
                // Formatted as hours, minutes, seconds and milliseconds: 1 h 2 min 3.5 s becomes
                // 01:02:03.500.
                configuration.Variables[UptimeVarKey] = uptime.Elapsed.ToString(@"hh\:mm\:ss\.fff");
                logger.Log(NLogRule.ToNLogLevel(level), exception, text);
            }
        }
    }
}
