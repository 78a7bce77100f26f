/*
 * Gives a live workout a default control plan when it has none. The plan is a 10800-second time
 * target, with speed, incline and resistance set at second 0 and repeated unchanged at second
 * 10800. If the workout already has controls, the method only writes a trace and returns, so an
 * existing plan is never overwritten.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using fenreVio.Api.DataObjects;
using fenreVio.Logger;

using Shire.Core.FitPro.Console;
using Shire.Core.Ble.Connection;
using Shire.Core.Extensions;
using System.Collections.Generic;

namespace Shire.Core.Util.Extensions
{
    /// <summary> Utilities for live workouts. </summary>
    public static class LiveWorkoutsUtil
    {
        /// <summary>
        /// Only isMetric changes the result: it picks the speed value for both Mps controls.
        /// </summary>
        public static void InitializeLiveControls(this fenreVio.Api.DataObjects.Workout liveWorkout,
                            FenreVioProConsole console,
                            bool isMetric)
        {
            if (liveWorkout.Controls.Count > 0)
            {
                Log.Trace("Workout", "Called InitializeLiveControls, but workout already has controls", null);
                return;
            }

            // The target is given in seconds, so the controls placed at 10800 fall exactly on the
            // end of the target.
            liveWorkout.Target = fenreVio.Api.DataObjects.Workout.TargetType.Seconds;
            liveWorkout.TargetValue = 10800;
            // Each control type has one entry at the start and one at the end, holding the same
            // value, so speed, incline and resistance stay constant over the whole target.
            liveWorkout.Controls = new List<Workout.Control>()
            {
                new Workout.Control()
                {
                    // When isMetric is true, both Mps entries get 0.555556; otherwise both get
                    // 0.44704.
                    Type = Workout.Control.ControlType.Mps,
                    At = 0,
                    Value = isMetric ? 0.555556 : 0.44704
                },
                new Workout.Control()
                {
                    Type = Workout.Control.ControlType.Incline,
                    At = 0,
                    Value = 0
                },
                new Workout.Control()
                {
                    Type = Workout.Control.ControlType.Resistance,
                    At = 0,
                    Value = 1.0f
                },
                new Workout.Control()
                {
                    Type = Workout.Control.ControlType.Mps,
                    At = 10800,
                    Value = isMetric ? 0.555556 : 0.44704
                },
                new Workout.Control()
                {
                    Type = Workout.Control.ControlType.Incline,
                    At = 10800,
                    Value = 0
                },
                new Workout.Control()
                {
                    Type = Workout.Control.ControlType.Resistance,
                    At = 10800,
                    Value = 1.0f
                }
            };
        }
    }
}
