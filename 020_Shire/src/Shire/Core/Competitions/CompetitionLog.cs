/*
 * Streams per-second workout data for a competition over an MQTT pipe. A CompetitionLog is built
 * with the user, console and workout ids. InitializeAndConnectAsync then resolves or reuses a pipe
 * and records the topic. Each AddSecondWithInfo call builds a nested Second from fixed user and
 * console fields plus the console's latest metrics and decorator states, and publishes its JSON to
 * that topic. Finish closes the pipe in the background and drops the console and pipe, after which
 * sends are skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Core.Analytics;
using Shire.Core.FitPro.Console;
using Shire.Core.Mqtt;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using UnitConversion;
using IConsoleBasicInfo = Shire.Core.FitPro.Console.IConsoleBasicInfo;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Competitions
{
    public class CompetitionLog
    {
        /// <summary>
        /// Set by InitializeAndConnectAsync just before it connects; every record is published
        /// under it.
        /// </summary>
        protected string Topic;
        protected string ClientId;
        protected IMqttPipe Pipe;
        protected User ActiveUser;
        protected IConsoleInfo ActiveConsoleInfo;
        protected string WorkoutId;
        protected string ActivityLogId;

        public FenreVioProConsole Console { get; private set; }

        public CompetitionLog(User user, FenreVioProConsole console, string workoutId, string activityLogId)
        {
            Console = console;
            ActiveUser = user;
            WorkoutId = workoutId;
            ActivityLogId = activityLogId;

            ActiveConsoleInfo = console != null ? console.ConsoleInfo : null;
        }

        /// <summary>
        /// Handles three cases. With no pipe, one is resolved from the MvvmCross container, and a
        /// failure is logged so nothing connects. An existing connected pipe is left alone and the
        /// new configs are ignored. An existing disconnected pipe is reconnected with the new
        /// configs and topic.
        /// </summary>
        public async Task InitializeAndConnectAsync(MqttClientConfigs configs)
        {
            var canResolvePipe = false;
            if (Pipe == null)
            {
                IMqttPipe newPipe;
                canResolvePipe = Mvx.TryResolve(out newPipe);
                if (canResolvePipe)
                {
                    Log.Trace(LogConstants.Workout, "CompetitionLog: init with new pipe");
                    Pipe = newPipe;
                }
                else
                {
                    Log.Error(LogConstants.Workout, "ERROR resolving IMqttPipe for Competitions.");
                    return;
                }
            }
            else if (Pipe?.IsConnected ?? false)
            {
                Log.Trace(LogConstants.Workout, "CompetitionLog: init with already-connected pipe. Doing nothing.");
                return;
            }

            Topic = configs.Topic;
            await Pipe?.InitializeClientAndConnect(configs);
        }

        /// <summary>
        /// Returns without sending if the pipe is missing or disconnected, or if the console has
        /// been cleared. A null pipe counts as disconnected, which covers calls made before
        /// initialization and after Finish.
        /// </summary>
        public async Task AddSecondWithInfo(IList<IControlDecorator> decorators)
        {
            // If no Mqtt Pipe connection, just return
			if (!(Pipe?.IsConnected ?? false))
			{
				Log.Trace(LogConstants.Workout, "MqttPipe disconnected: not sending data");
				return;
			}	

			var console = Console;
			if (console == null)
			{
				return;
			}

			// Fields are appended in this order: the fixed user, console and workout fields from
			// the constructor, then raw metrics, override flags and the heart-rate percentage.
			var jsonObj = new Second(ActiveUser, ActiveConsoleInfo, WorkoutId, ActivityLogId);
			jsonObj.AddRawMetrics(console.LatestBasicInfo);
			jsonObj.AddDecorators(decorators);
			// A missing user or HrMax passes 0, which makes the percentage step fail and be
			// skipped.
			jsonObj.AddCalculatedMetrics(console.LatestBasicInfo, ActiveUser?.HrMax ?? 0);
			try
			{
				// Publish failures are logged and swallowed, so one failed second does not stop
				// later ones.
				await Pipe?.PutRecord(Topic, jsonObj.ToJson());
			}
			catch (Exception e)
            {
				Log.Error(LogConstants.Workout, "ERROR putting mqtt record", e);
			}
        }

        public void Finish()
        {
            Log.Trace(LogConstants.Workout, "Finishing Competition...");
            // Runs on the thread pool without being awaited, so Finish returns before the pipe
            // closes. The finally block clears Console and Pipe even if Close throws, and a later
            // InitializeAndConnectAsync resolves a fresh pipe.
            Task.Run(async () =>
			{
				try
				{
					if (Pipe != null)
					{
						await Pipe.Close();
					}
				}
				catch (Exception e)
				{
					Log.Error(LogConstants.Workout, "> ERROR Finishing competitionLog", e);
				}
				finally
				{
					Console = null;
					Pipe = null;
				}
			});
        }

        public class Second
        {
            protected JsonBuilder Builder;
            /// <summary>
            /// Every rounded value in a record is rounded to three decimal digits.
            /// </summary>
            const int DigitsToRoundTo = 3;

            /// <summary>
            /// Reads user and consoleInfo without null checks, so both must be non-null.
            /// </summary>
            public Second(User user, IConsoleInfo consoleInfo, string workoutId, string activityLogId)
            {
                Builder = new JsonBuilder();

                Builder.AddString("u", user.Id);
                Builder.AddBool("g", user.IsMale);
                Builder.AddInt("a", user.Age);
                Builder.AddBool("p", user.Private ?? false);
                Builder.AddDouble("k", UnitUtil.Round(user.Weight, DigitsToRoundTo));
                // Console info
                Builder.AddInt("sw", consoleInfo.PartNumber);
                Builder.AddString("e", consoleInfo.MachineType.ToString());
                Builder.AddDouble("xm", UnitUtil.EnsureMps(SpeedUnit.Kph, consoleInfo.MaxKph, DigitsToRoundTo));
                Builder.AddDouble("mi", consoleInfo.MinIncline);
                Builder.AddDouble("xi", consoleInfo.MaxIncline);
                Builder.AddDouble("xr", consoleInfo.MaxResistanceLevel);
                // Workout info
                Builder.AddString("w", workoutId);
                Builder.AddString("al", activityLogId);
            }

            public void AddRawMetrics(IConsoleBasicInfo latestBasicInfo)
            {
                Builder.AddDouble("s", latestBasicInfo.RunningTime);
                Builder.AddDouble("m", UnitUtil.Round(latestBasicInfo.DistanceMeters, DigitsToRoundTo));
                Builder.AddDouble("j", UnitUtil.EnsureMps(SpeedUnit.Kph, latestBasicInfo.Kph, DigitsToRoundTo));
                Builder.AddDouble("i", UnitUtil.Round(latestBasicInfo.Grade, DigitsToRoundTo));

                // Average watts multiplied by running time; a 200 W average over 60 seconds gives
                // 12000.
                var watts = latestBasicInfo.AvgWatts * latestBasicInfo.RunningTime;
                Builder.AddDouble("wa", UnitUtil.Round(watts, DigitsToRoundTo));

                Builder.AddDouble("r", UnitUtil.Round(latestBasicInfo.Rpm, DigitsToRoundTo));
                Builder.AddDouble("eg", UnitUtil.Round(latestBasicInfo.VerticalMetersGain, DigitsToRoundTo));
                Builder.AddDouble("en", UnitUtil.Round(latestBasicInfo.VerticalMetersNet, DigitsToRoundTo));
                Builder.AddDouble("rs", UnitUtil.Round(latestBasicInfo.Resistance, DigitsToRoundTo));
                Builder.AddDouble("c", UnitUtil.Round(latestBasicInfo.Calories, DigitsToRoundTo));
                Builder.AddDouble("ps", latestBasicInfo.PausedTime);
                // A missing pulse reading is written as 0.
                Builder.AddInt("b", latestBasicInfo.CurrentPulse?.UserPulse ?? 0);
            }

            public void AddDecorators(IList<IControlDecorator> decorators)
            {
                // Only the three user-override decorator types write a flag, each set to the
                // inverse of Enabled. Other decorators are ignored, and a null list throws.
                foreach (var decorator in decorators)
                {
                    if (decorator is UserOverrideSpeedDecorator)
                    {
                        Builder.AddBool("fs", !decorator.Enabled);
                    }
                    else if (decorator is UserOverrideInclineDecorator)
                    {
                        Builder.AddBool("fi", !decorator.Enabled);
                    }
                    else if (decorator is UserOverrideResistanceDecorator)
                    {
                        Builder.AddBool("fr", !decorator.Enabled);
                    }
                }
            }

            public void AddCalculatedMetrics(IConsoleBasicInfo latestBasicInfo, int hrMax)
            {
                try
                {
                    var userPulse = latestBasicInfo.CurrentPulse?.UserPulse ?? 0;
                    // Integer division truncates: pulse 150 with hrMax 190 gives 15000 / 190 = 78.
                    // An hrMax of 0 throws DivideByZeroException, which is caught and logged, so
                    // the field is omitted.
                    Builder.AddDouble("hm", (userPulse * 100) / hrMax);
                }
                catch (Exception)
                {
                    Log.Error(LogConstants.Workout, "ERROR calculating hr percentage of max");
                }
            }

            public string ToJson()
            {
                return Builder.ToString();
            }
        }
    }
}
