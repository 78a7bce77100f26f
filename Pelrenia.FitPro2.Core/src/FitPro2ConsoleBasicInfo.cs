/*
 * Turns FitPro2 feature values into shared fitness values before the base class stores them. It
 * remembers which feature ids have arrived. It maps system mode and workout state onto one console
 * state, so a pause and the kind of pause survive updates. It tracks the device type so aerobic
 * machines can store target speed as cadence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro2.Communication;
using Pelrenia.FitPro2.Core.Features;
using SC = Pelrenia.Core;

namespace Pelrenia.FitPro2.Core
{
	using Pelrenia.FitPro2.Core.DataObjects;

	using Pelrenia.Core.Facades;
	using Pelrenia.Core.Util;
	using System.Linq;
	using fenreVio.Logger;

	internal class FitPro2ConsoleBasicInfo : ConsoleBasicInfo, FenreVioPro2ConsoleBasicInfo
	{
		[FitnessValueProperty(SC.FitnessValue.DeviceType)]
		public DeviceType DeviceType { get; internal set; }

		/// <summary>
		/// Only these states are kept as LatestWorkoutState; paused or idle states leave the last
		/// active phase in place.
		/// </summary>
		readonly HashSet<WorkoutState> validWorkoutStates = new HashSet<WorkoutState>(new[] { WorkoutState.WarmUp, WorkoutState.Running, WorkoutState.CoolDown });
		/// <summary>
		/// Holds every id passed to SetValue, including values that are later dropped or fail to
		/// convert.
		/// </summary>
		readonly HashSet<FeatureId> receivedFeatureIds = new HashSet<FeatureId>();
		/// <summary>
		/// Stays Unknown until a DeviceType value arrives, so before that TargetKph is never
		/// remapped to cadence.
		/// </summary>
		ConsoleType consoleType = ConsoleType.Unknown;

		public FitPro2ConsoleBasicInfo(bool supportsPauseOverride = false) : base(supportsPauseOverride)
		{
			AddProperties(typeof(FitPro2ConsoleBasicInfo));
		}

		public bool HasReceivedValueForFeatureId(FeatureId featureId)
		{
			return receivedFeatureIds.Contains(featureId);
		}

		const string TAG = nameof(FitPro2ConsoleBasicInfo);

		/// <summary>
		/// Returns true when the value is stored or dropped on purpose, and false when conversion
		/// throws. The value is stored under fitnessValue unless a branch returns early.
		/// </summary>
		public bool SetValue(FeatureId featureId, SC.FitnessValue fitnessValue, object value)
		{
			receivedFeatureIds.Add(featureId);

			try
			{
				if (featureId == FeatureId.SystemMode)
				{
					var systemMode = (SystemMode)value;

					if (systemMode == SystemMode.Idle)
					{
						// Going idle clears any pending requirement to request a start.
						SetValue(SC.FitnessValue.RequireStartRequested, false);
					}

					value = systemMode.ToConsoleState();

					// Ready only matters when it resumes from a pause, and then it is stored as
					// Running. Otherwise it is dropped and workout state decides the console
					// state.
					if ((ConsoleState)value == ConsoleState.Ready)
					{
						// Some things that previously relied on workout state for start/stop/pause state are now relying on console state.
						// To make the consumers assume the same as before we set the workout state to paused or running according to the previous pause state.
						if (CurrentState == ConsoleState.Paused || CurrentState == ConsoleState.SafetyPause)
						{
							value = ConsoleState.Running;
						}
						else
						{
							Log.Info(nameof(ConsoleBasicInfo), $"Not setting ConsoleState to {value} since we handle workout state using FeatureId.WorkoutState");
							return true;
						}
					}
				}
				else if (featureId == FeatureId.WorkoutState)
				{
					var workoutState = (WorkoutState)value;

					// None arrives when a workout ends; it is dropped so it cannot overwrite live
					// data.
					if (workoutState == default(WorkoutState))
					{
						//When we are done we don't get any state and we don't wan't to corrupt some live data in the middle of the workout, so ignore this for now.
						Log.Info(nameof(ConsoleBasicInfo), $"Received WorkoutState: None. Ignoring this");
						return true;
					}
					else if (workoutState == WorkoutState.ReadyToStart)
					{
						Log.Info(nameof(ConsoleBasicInfo), $"Received WorkoutState: ReadyToStart. Handling StartRequested elsewhere");
						// ReadyToStart only sets the start requirement and leaves the console
						// state unchanged.
						return SetValue(SC.FitnessValue.RequireStartRequested, true);
					}

					if (validWorkoutStates.Contains(workoutState))
					{
						LatestWorkoutState = workoutState;
					}

					// A Paused workout state keeps whichever pause the console is already in. For
					// example, SafetyPause plus Paused stays SafetyPause instead of taking the
					// generic mapping.
					if (CurrentState == ConsoleState.Paused && workoutState == WorkoutState.Paused)
					{
						value = ConsoleState.Paused;
					}
					else if (CurrentState == ConsoleState.SafetyPause && workoutState == WorkoutState.Paused)
					{
						value = ConsoleState.SafetyPause;
					}
					else
					{
						value = workoutState.ToConsoleState();
					}
				}
				else if (featureId == FeatureId.KeyCooked)
				{
					// Turns the protocol key code into a shared key code, with the other fields
					// zeroed.
					value = new SC.DataObjects.KeyObj((int)((KeyCode)value).ConvertToShared(), 0, 0, 0);
				}
				else if (featureId == FeatureId.Pulse)
				{
					// A live pulse uses -1 as the average; an average pulse (below) uses -1 as the
					// live value.
					value = new SC.DataObjects.Pulse(Convert.ToInt32(value), -1, 0, SC.DataObjects.Pulse.Source.Console);
				}
				else if (featureId == FeatureId.AveragePulse)
				{
					int averageBpm = Convert.ToInt32(value);
					value = new SC.DataObjects.Pulse(-1, averageBpm, 1, SC.DataObjects.Pulse.Source.Console);
				}
				else if (featureId == FeatureId.Watts)
				{
					value = Convert.ToInt32(value);
				}
				else if (featureId == FeatureId.SystemError)
				{
					// System errors are accepted but never stored here.
					return true;
				}
				else if (featureId == FeatureId.DeviceType)
				{
					// A value that is not a DeviceType is still stored, but the console type is
					// left unchanged.
					if (value is DeviceType)
					{
						var deviceTypeValue = (DeviceType)value;
						consoleType = deviceTypeValue.ToConsoleType();
					}
				}
				// Special case for AEROBIKE. We don't want to show KPH/mi per h for RPMs
				else if (featureId == FeatureId.TargetKph && consoleType.IsAerobicMachine())
				{
					// The value is also stored under fitnessValue when execution reaches the final
					// base.SetValue call.
					base.SetValue(SC.FitnessValue.Cadence, value);
				}
				else if (featureId == FeatureId.GoalWatts)
				{
					var targetWatts = Convert.ToInt32(value);
					// A goal above zero turns on constant-watts mode, and 0 turns it off; the goal
					// itself is also stored.
					base.SetValue(SC.FitnessValue.TargetConstantWatts, targetWatts > 0);
				}

				return base.SetValue(fitnessValue, value);
			}
			catch (Exception e)
			{
				// Conversion or cast failures are logged and SetValue returns false.
				Log.Error(TAG, $"Failed to set {featureId} to {value.GetType()}: {e}");
			}

			return false;
		}

		/// <summary>
		/// Null until WarmUp, Running or CoolDown is first received.
		/// </summary>
		public WorkoutState? LatestWorkoutState
		{
			get;
			private set;
		}
	}
}
