/*
 * Builds a process-wide NLog setup for iOS in which one OsLogTarget, writing just the message
 * text, sits behind seven level-named targets, and each supplied rule becomes a LoggingRule.
 */
using System;
using fenreVio.Logger.Core;
using NLog;
using NLog.Config;

namespace fenreVio.Logger.iOS
{
	public class Logger : ILogger
	{
		protected const string TagVarKey = "tag";
		protected const string UptimeVarKey = "uptime";

		protected readonly global::NLog.Logger logger;
		protected readonly LoggingConfiguration config;

		/// <summary>
		/// NoInlining keeps this constructor's stack frame, which GetCurrentClassLogger reads to
		/// name the logger.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Logger(params NLogRule[] rules)
		{
			config = new LoggingConfiguration();
			var logconsole = new NLog.Targets.OsLogTarget() {
				Layout = "${message}"
			};
			// All seven names share one target instance, so rules aimed at any of them reach the
			// same OS log.
			config.AddTarget("verbose", logconsole);
			config.AddTarget("debug", logconsole);
			config.AddTarget("info", logconsole);
			config.AddTarget("warn", logconsole);
			config.AddTarget("error", logconsole);
			config.AddTarget("assert", logconsole);
			config.AddTarget("none", logconsole);

			// add the configured rules
			foreach (var rule in rules)
			{
				var r = new LoggingRule(rule.Name, rule.Level, rule.Target);
				// Overrides the name pattern the constructor took from rule.Name.
				r.LoggerNamePattern = rule.LoggerNamePattern;
				config.LoggingRules.Add(r);
			}

			// This is global: each new Logger replaces earlier rules, and with no rules nothing is
			// written.
			LogManager.Configuration = config;
			logger = LogManager.GetCurrentClassLogger();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void Log(LogLevel level, string tag, string text, Exception exception = null)
		{
		}
	}
}
