/*
 * Extends the manual runner for time or distance workouts in which the rider may change equipment
 * settings on the console. It adds one user-override decorator for each control the console can
 * set. During the workout it listens both to those decorators and to console value changes, and a
 * console change to an overridden field turns on the override. Entering cool-down turns overrides
 * off and detaches the decorator handlers. CleanUp releases the console subscription.
 */
using System;
using static fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using System.Linq;
using static fenreVio.Api.DataObjects.Workout;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using fenreVio.Logger;
using MoreLinq;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;
using Pelrenia.FitPro1.Bits;
using Pelrenia.Core.Util;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
	/// <summary>
	/// Runner for non group, static workouts - which we wish runner manages to the second
	/// </summary>
	public class TimeDistanceWorkoutRunner : ManualWorkoutRunner
	{
		/// <summary>
		/// Kept so the subscription can be replaced on each setup and released in CleanUp.
		/// </summary>
		protected IDisposable controlValueChangedOnConsoleSub;

		public TimeDistanceWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, Workout workout, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null)
			: base(console, isMetric, userWeightKgs, workout, warmUp, coolDown, whenIsLoading, wolfGeneratedId)
		{
		}

		protected override void SetupAdapterForWorkout()
		{
			base.SetupAdapterForWorkout();
			// The handler is removed before it is added, so repeated setups leave exactly one
			// handler on each decorator.
			Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
			{
				x.PropertyChanged -= HandleOverrideDecoratorChanged;
				x.PropertyChanged += HandleOverrideDecoratorChanged;
			});

			// The old subscription is disposed before it is replaced. If Console or
			// EquipmentConsole is null, the field ends up null.
			controlValueChangedOnConsoleSub?.Dispose();
			controlValueChangedOnConsoleSub = Console?.EquipmentConsole?.WhenControlValueChangedOnConsole?.SubscribeWithErrorLogging(HandleControlValueChangedOnConsole);
		}

		protected override void SetUpAdapterForCoolDown()
		{
			base.SetUpAdapterForCoolDown();

			DisableUserOverrides(false);

			// Only the handler is removed here, and the console subscription stays active. Console
			// changes are still filtered in HandleControlValueChangedOnConsole.
			Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
			{
				x.PropertyChanged -= HandleOverrideDecoratorChanged;
			});
		}

		// Special handling for Time:Distance type workouts.  Enable user override when we receive a value
		//  change from the console.  This is needed because people can manually change the incline or
		//  intensity of the equipment during these workouts.
		protected override void HandleControlValueChangedOnConsole(BitField bitField)
		{
			// Changes that arrive while the workout is not running, or for a field with no
			// override decorator, are ignored.
			if (IsRunning && HasUserOverrideDecoratorOfType(bitField))
			{
				Log.Trace("Workout", $"ControlValueChangedOnConsole, {bitField} bit field changed, enabling user override");
				EnableUserOverride(bitField);
			}
		}

		protected override void AddApplicableDecorators(Workout workout, FenreVioProConsole console)
		{
			// Speed and incline decorators are added independently of each other and of the rest.
			if (console?.ConsoleInfo?.CanSetKph == true)
				Decorators.Add(new UserOverrideSpeedDecorator());

			if (console?.ConsoleInfo?.CanSetIncline == true)
				Decorators.Add(new UserOverrideInclineDecorator());

			// Gear and resistance are mutually exclusive, and gear wins. A console that can set
			// both gets only UserOverrideGearDecorator.
			if (console?.ConsoleInfo?.CanSetGear == true)
				Decorators.Add(new UserOverrideGearDecorator());
			else if (console?.ConsoleInfo?.CanSetResistance == true)
				Decorators.Add(new UserOverrideResistanceDecorator());
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			controlValueChangedOnConsoleSub?.Dispose();
			// Setting the field to null means a later setup's null-conditional Dispose skips the
			// subscription that was already released.
			controlValueChangedOnConsoleSub = null;
		}
	}
}
