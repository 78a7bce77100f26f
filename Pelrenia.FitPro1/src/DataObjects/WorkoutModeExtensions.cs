/*
 * Converts between the FitPro WorkoutMode and the shared ConsoleState in both directions. The two
 * maps are not inverses: several modes collapse to NoState, and NoState maps back to Unknown, so a
 * round trip can change the value.
 */
using System;

namespace Pelrenia.FitPro1.DataObjects
{
	internal static class WorkoutModeExtensions
	{
		internal static Pelrenia.Core.Console.ConsoleState ToConsoleState(this WorkoutMode mode)
		{
			switch (mode)
			{
				case WorkoutMode.CoolDown:
					return Pelrenia.Core.Console.ConsoleState.CoolDown;
				case WorkoutMode.WarmUp:
					return Pelrenia.Core.Console.ConsoleState.WarmUp;
				// Debug, Demo, Unknown, Log, Maintenance and Sleep all become NoState, and so does
				// any mode not listed.
				case WorkoutMode.Debug:
				case WorkoutMode.Demo:
				case WorkoutMode.Unknown:
				case WorkoutMode.Log:
				case WorkoutMode.Maintenance:
				case WorkoutMode.Sleep:
					return Pelrenia.Core.Console.ConsoleState.NoState;
				case WorkoutMode.Dmk:
					return Pelrenia.Core.Console.ConsoleState.Dmk;
				case WorkoutMode.Idle:
					return Pelrenia.Core.Console.ConsoleState.Idle;
				case WorkoutMode.Locked:
					return Pelrenia.Core.Console.ConsoleState.Locked;
				case WorkoutMode.Pause:
					return Pelrenia.Core.Console.ConsoleState.Pause;
				case WorkoutMode.PauseOverride:
					return Pelrenia.Core.Console.ConsoleState.PauseOverride;
				case WorkoutMode.Results:
					return Pelrenia.Core.Console.ConsoleState.Results;
				case WorkoutMode.Resume:
					return Pelrenia.Core.Console.ConsoleState.Resume;
				case WorkoutMode.Running:
					return Pelrenia.Core.Console.ConsoleState.Running;
				default:
					return Pelrenia.Core.Console.ConsoleState.NoState;
			}
		}

		/// <summary>
		/// Sleep shows the asymmetry: ConsoleState.Sleep becomes WorkoutMode.Sleep, but that maps
		/// back to NoState and then to Unknown.
		/// </summary>
		internal static WorkoutMode ToWorkoutMode(this Pelrenia.Core.Console.ConsoleState state)
		{
			switch (state)
			{
				case Pelrenia.Core.Console.ConsoleState.NoState:
					return WorkoutMode.Unknown;
				case Pelrenia.Core.Console.ConsoleState.Idle:
					return WorkoutMode.Idle;
				case Pelrenia.Core.Console.ConsoleState.Running:
					return WorkoutMode.Running;
				case Pelrenia.Core.Console.ConsoleState.Pause:
					return WorkoutMode.Pause;
				case Pelrenia.Core.Console.ConsoleState.Results:
					return WorkoutMode.Results;
				case Pelrenia.Core.Console.ConsoleState.Dmk:
					return WorkoutMode.Dmk;
				case Pelrenia.Core.Console.ConsoleState.WarmUp:
					return WorkoutMode.WarmUp;
				case Pelrenia.Core.Console.ConsoleState.CoolDown:
					return WorkoutMode.CoolDown;
				case Pelrenia.Core.Console.ConsoleState.Resume:
					return WorkoutMode.Resume;
				case Pelrenia.Core.Console.ConsoleState.PauseOverride:
					return WorkoutMode.PauseOverride;
				case Pelrenia.Core.Console.ConsoleState.Locked:
					return WorkoutMode.Locked;
				// DemoComplete is the only state that yields Demo.
				case Pelrenia.Core.Console.ConsoleState.DemoComplete:
					return WorkoutMode.Demo;
				case Pelrenia.Core.Console.ConsoleState.Sleep:
					return WorkoutMode.Sleep;
				// States not listed fall back to Unknown.
				default:
					return WorkoutMode.Unknown;
			}
		}
	}
}
