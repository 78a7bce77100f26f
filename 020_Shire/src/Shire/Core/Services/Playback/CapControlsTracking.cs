using static fenreVio.Api.DataObjects.Workout.Control;
using Control = fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.Util.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitConversion;
using fenreVio.Api.DataObjects;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// Caps the scaled speed controls to the user's maximum speed, and caps incline at the same
    /// times to the incline of the highest level that stays within that speed.
    /// </summary>
    public class CapControlsTracking
    {
        private readonly Dictionary<int, ControlsTracking> mpsControlsTracking;
        private readonly Dictionary<int, ControlsTracking> inclineControlsTracking;
        private readonly Dictionary<string, ControlsTracking> controlsTracking;
        private readonly List<ControlType> controlTypes;
        private readonly int minScaleLevel;
        private readonly int maxScaleLevel;
        private readonly double userMaxMps;
        private bool ShouldCapSpeeds { get => controlTypes.Any(x => x == ControlType.Mps); }
        private bool ShouldCapIncline { get => controlTypes.Any(x => x == ControlType.Incline); }

        /// <summary>
        /// Every level from minScaleLevel to maxScaleLevel must have an entry keyed by control type
        /// and scale, for example "Mps3", or building the lookup throws KeyNotFoundException.
        /// </summary>
        public CapControlsTracking(Dictionary<string, ControlsTracking> controlsTracking, List<ControlType> controlTypes, double userMaxMps, int minScaleLevel, int maxScaleLevel)
        {
            this.controlsTracking = controlsTracking;
            this.controlTypes = controlTypes;
            this.minScaleLevel = minScaleLevel;
            this.maxScaleLevel = maxScaleLevel;
            this.userMaxMps = userMaxMps;

            // Incline is only looked up when speeds are capped, because incline capping reuses the
            // speed governor levels; without an Mps control type, incline is never capped.
            if(ShouldCapSpeeds)
            {
                mpsControlsTracking = ControlsTrackingForControlType(ControlType.Mps);
                if(ShouldCapIncline)
                {
                    inclineControlsTracking = ControlsTrackingForControlType(ControlType.Incline);
                }
            }
        }

        /// <summary> Build and return the Dictionary that stores each controlsTracking by their workoutScale. </summary>
        private Dictionary<int, ControlsTracking> ControlsTrackingForControlType(ControlType type)
        {
            var controlsTrackingForType = new Dictionary<int, ControlsTracking>();
            // The bounds are inclusive, so levels 1 through 5 give five entries.
            for(int workoutScale = minScaleLevel; workoutScale <= maxScaleLevel; workoutScale++)
            {
                var key = KeyForControlTracking(type, workoutScale);
                controlsTrackingForType[workoutScale] = controlsTracking[key];
            }
            return controlsTrackingForType;
        }

        /// <summary> Actually "runs" the comparation/capping. </summary>
        public void Run()
        {
            // Without speed controls there is no governor to cap to, so nothing changes.
            if(!ShouldCapSpeeds)
            {
                return;
            }

            var governorScaleLevelsAtValues = CapScaleLevelsToGovernor();

            // Reset runs before Set so capping starts from the original values and running twice
            // does not stack caps.
            ResetWorkingControlValues(ControlType.Mps);
            SetWorkingControlValues(ControlType.Mps, governorScaleLevelsAtValues);
            // Writes the working values back onto the Control objects, the only step that changes
            // what playback sends.
            ApplyWorkingControlValues(ControlType.Mps);

            if(!ShouldCapIncline)
            {
                return;
            }

            ResetWorkingControlValues(ControlType.Incline);
            SetWorkingControlValues(ControlType.Incline, governorScaleLevelsAtValues);
            ApplyWorkingControlValues(ControlType.Incline);
        }

        private void SetWorkingControlValues(ControlType controlType, List<(double, int)> cappedScaleLevels)
        {
            for(int i = 0; i < cappedScaleLevels.Count; i++)
            {
                var at = cappedScaleLevels[i].Item1;
                var governorScaleLevel = cappedScaleLevels[i].Item2;

                // Don't process scale levels at the end that already have the same controls as the governor.
                if(governorScaleLevel >= maxScaleLevel)
                {
                    continue;
                }

                if(controlType == ControlType.Mps)
                {
                    SetMpsWorkingControlValues(governorScaleLevel, at);
                }
                else if(controlType == ControlType.Incline)
                {
                    SetInclineWorkingControlValues(governorScaleLevel, at);
                }
            }
        }

        /// <summary>
        /// Replaces the speed at this time with the user's max speed for the governor level and
        /// every level above it.
        /// </summary>
        private void SetMpsWorkingControlValues(int governorScaleLevel, double at)
        {
            for(var capScaleLevel = governorScaleLevel; capScaleLevel <= maxScaleLevel; capScaleLevel++)
            {
                mpsControlsTracking[capScaleLevel].SetWorkingControlValueAt(at, userMaxMps);
            }
        }

        /// <summary>
        /// Higher levels get the governor level's original incline, so when speed is capped,
        /// incline does not keep rising with scale either.
        /// </summary>
        private void SetInclineWorkingControlValues(int governorScaleLevel, double at)
        {
            double originalGovernorInclineValue = inclineControlsTracking[governorScaleLevel].OriginalControlValueAt(at);

            // The governor level keeps its own incline; only the levels above it change.
            for(var capScaleLevel = governorScaleLevel + 1; capScaleLevel <= maxScaleLevel; capScaleLevel++)
            {
                inclineControlsTracking[capScaleLevel].SetWorkingControlValueAt(at, originalGovernorInclineValue);
            }
        }

        /// <summary> For each At value, finds the highest scale level whose original speed does not exceed the user's max speed. </summary>
        private List<(double, int)> CapScaleLevelsToGovernor()
        {
            var allAtValues = AllAtValuesForMps();
            var governorScaleLevelsAtValues = new List<(double, int)>();
            foreach(var at in allAtValues)
            {
                // If even the lowest level exceeds the max speed, the governor stays minScaleLevel
                // and speed capping starts there too.
                int governorScaleLevel = minScaleLevel;
                for(int scaleLevel = minScaleLevel; scaleLevel <= maxScaleLevel; scaleLevel++)
                {
                    var atSpeed = mpsControlsTracking[scaleLevel].OriginalControlValueAt(at);
                    // Assumes speed rises with scale. With a max of 3 m/s and speeds 2, 2.8, 3.2,
                    // 3.5 for levels 1 to 4, the governor is level 2.
                    if(atSpeed > userMaxMps)
                    {
                        //We obviously went over, so we want to break.  This speed is for the previous scaleLevel.
                        break;
                    }
                    governorScaleLevel = scaleLevel;
                }
                governorScaleLevelsAtValues.Add((at, governorScaleLevel));
            }
            return governorScaleLevelsAtValues;
        }

        private void ResetWorkingControlValues(ControlType controlType)
        {
            var controlsTrackingForControlType = ControlTypeToControlsTracking(controlType);
            for(int workoutScale = minScaleLevel; workoutScale <= maxScaleLevel; workoutScale++)
            {
                controlsTrackingForControlType[workoutScale].ResetWorkingControlValues();
            }
        }

        private void ApplyWorkingControlValues(ControlType controlType)
        {
            var controlsTrackingForControlType = ControlTypeToControlsTracking(controlType);
            for(int workoutScale = minScaleLevel; workoutScale <= maxScaleLevel; workoutScale++)
            {
                controlsTrackingForControlType[workoutScale].ApplyWorkingControlValues();
            }
        }

        /// <summary> Gets all individual At values from all controlsTrackings for Mps controls. Returns a SortedSet of these At values. </summary>
        private SortedSet<double> AllAtValuesForMps()
        {
            // A sorted set removes duplicate times across levels and keeps them ascending, which
            // suits the forward scan in FindIndexNearestToTime.
            var allAtValues = new SortedSet<double>();
            for(int workoutScale = minScaleLevel; workoutScale <= maxScaleLevel; workoutScale++)
            {
                foreach(var val in mpsControlsTracking[workoutScale].controls)
                {
                    allAtValues.Add(val.At);
                }
            }
            return allAtValues;
        }

        private Dictionary<int, ControlsTracking> ControlTypeToControlsTracking(ControlType controlType)
        {
            // Any type other than Mps gets the incline lookup, which is null unless incline
            // capping was enabled.
            return controlType == ControlType.Mps ? mpsControlsTracking : inclineControlsTracking;
        }

        /// <summary> Builds string key from controlType and workoutScale. </summary>
        private string KeyForControlTracking(ControlType controlType, int workoutScale)
        {
            // Relies on the enum's name, so renaming a ControlType member changes the keys the
            // caller must supply.
            return $"{controlType}{workoutScale}";
        }
    }

    public class ControlsTracking
    {
        /// <summary>
        /// Control objects are shared with the caller; ApplyWorkingControlValues and
        /// OverriddenByUser change them in place.
        /// </summary>
        public List<Control> controls; // Not readonly so we can set "OverriddenByUser" value easily.
        private readonly List<double> originalControlValues;
        private List<double> workingControlValues;
        private int currentAtIndex;

        public ControlsTracking(List<Control> controls)
        {
            // The message says null, but an empty list is rejected too, since lookups always read
            // index 0.
            if(controls == null || controls.Count == 0)
            {
                throw new Exception("Controls cannot be null.");
            }

            this.controls = controls;

            //Keep a record of our original values.
            originalControlValues = controls.Select(x => x.Value).ToList();

            //Set our "working" value to the original values - "working" value are the "new" values.
            workingControlValues = controls.Select(x => x.Value).ToList();
        }

        public void OverriddenByUser(bool overriddenByUser)
        {
            foreach(var c in controls)
            {
                c.OverriddenByUser = overriddenByUser;
            }
        }

        /// <summary> Returns true if the Workout control has changed by 2 seconds earlier than the current time. </summary>
        /// <param name="currentAt">Current Workout time.</param>
        /// <returns>True if control changed 2 seconds earlier as the currentAt workout time.</returns>
        public bool DidControlChange(double currentAt)
        {
            var control = FindControlNearestToTime(currentAt);

            // True when the nearest earlier control started at most 2 seconds before currentAt.
            var diff = currentAt - control.At;
            if(diff >= 0 && diff <= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the ORIGINAL control value for the specified At value.
        /// </summary>
        /// <param name="at">At Value</param>
        /// <returns>A double of the original control value.</returns>
        public double OriginalControlValueAt(double at)
        {
            var index = FindIndexNearestToTime(at);
            return originalControlValues[index];
        }

        /// <summary> Gets the WORKING control value for the specified At value. </summary>
        /// <param name="at">At Value</param>
        /// <returns>A double of the working control value.</returns>
        public double WorkingControlValueAt(double at)
        {
            var index = FindIndexNearestToTime(at);
            return workingControlValues[index];
        }

        /// <summary> Sets the WORKING control value for the specified At value. </summary>
        /// <param name="at">At Value</param>
        public void SetWorkingControlValueAt(double at, double value)
        {
            var index = FindIndexNearestToTime(at);
            workingControlValues[index] = value;
        }

        /// <summary> Finds the index of the control that is closest matching the specified time. </summary>
        /// <param name="at">at</param>
        private int FindIndexNearestToTime(double at)
        {
            // The search starts from the last index found, so times that move forward take few
            // steps; this call also moves that cursor.
            var startingAt = currentAtIndex;
            if(at > controls[startingAt].At) //If our time is greater than where we are now, we start at currentAtIndex
            {
                for(; startingAt < controls.Count; startingAt++)
                {
                    if(controls[startingAt].At > at)
                    {
                        // We've surpassed our Workout At value so we want the control just before this one.
                        break;
                    }
                }
                // Steps back to the last control whose At is at or before the target; a time past
                // the end gives the final control.
                startingAt--;
            }
            else
            {   // Otherwise we go backwards from currentAtIndex.
                while(startingAt >= 0)
                {
                    if(controls[startingAt].At <= at)
                    {
                        break;
                    }
                    startingAt--;
                }
            }
            // Safeguard. If Controls at index 0 is greater than "at", then we just set the target to 0 for now.
            if(startingAt == -1)
            {
                startingAt = 0;
            }

            currentAtIndex = startingAt;
            return startingAt;
        }

        /// <summary> Finds the Control that is closest matching the specified time. </summary>
        /// <param name="at">at</param>
        public Control FindControlNearestToTime(double at)
        {
            int index = FindIndexNearestToTime(at);
            return controls[index];
        }

        /// <summary> Reset Working values to be same as Original values. </summary>
        public void ResetWorkingControlValues()
        {
            // Makes a fresh copy, so later writes to the working values never touch the originals.
            workingControlValues = originalControlValues.ToList();
        }

        /// <summary> Sets all Controls' values to what the Working values are. </summary>
        public void ApplyWorkingControlValues()
        {
            for(int i = 0; i < controls.Count; i++)
            {
                controls[i].Value = workingControlValues[i];
            }
        }

        /// <summary>
        /// Each loop overwrites output instead of adding to it, and the string is never written
        /// anywhere.
        /// </summary>
        public void DebugPrint(string type, int scale)
        {
            var output = $"{type} original[{scale}]=";
            for(int i = 0; i < controls.Count; i++)
            {
                output += $" [{(controls[i].At)}={UnitUtil.EnsureMph(SpeedUnit.Mps, (originalControlValues[i]))}], ";
            }
            output = $"{type} working[{scale}]=";
            for(int i = 0; i < controls.Count; i++)
            {
                output += $" [{(controls[i].At)}={UnitUtil.EnsureMph(SpeedUnit.Mps, (workingControlValues[i]))}], ";
            }
            output = $"{type} controls[{scale}]=";
            for(int i = 0; i < controls.Count; i++)
            {
                output += $" [{(controls[i].At)}={UnitUtil.EnsureMph(SpeedUnit.Mps, (controls[i].Value))}], ";
            }
        }
    }
}
