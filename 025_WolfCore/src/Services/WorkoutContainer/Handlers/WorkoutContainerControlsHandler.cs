/*
 * Prepares the workout's controls for the active console as one step of the chain, and stops the
 * chain when no controls can be made. For streaming workouts it first converts the workout to suit
 * the console, then bounds its controls by the console's speed, incline, resistance and gear
 * limits. Other workout contexts get an empty list. The chain continues only when a successor
 * exists and the controls are non-null; otherwise the handler returns null, not the container.
 */
using System;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using UnitConversion;
using Newtonsoft.Json;
using Pelrenia.Core.Console;
using Pelrenia.Core;
using Shire.Core.Source.Services;
using fenreVio.Logger;
using Pelrenia.Core.Facades;
using Shire.Core.Util.EffortScore;
using Shire.Core.Extensions;
using Shire.Core.Services;
using System.Threading.Tasks;
using fenreVio.Api;
using Newtonsoft.Json.Linq;
using Wolf.Core.Analytics;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services.Playback;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerControlsHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerControlsHandler(IWorkoutContainerFactoryDependencies dependencies) : base(dependencies) { }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            // Needs a non-null runner context, which Recover leaves null when no recovery info is
            // found.
            if (context.Context.Context == Workout.WorkoutContext.Streaming)
            {
                // Both conversions run before GetControls, which bounds this same workout against
                // the same active console.
                context.Workout.ConvertInclineWorkoutToResistanceIfNecessary(Dependencies?.CurrentConsoleService?.ActiveConsole);
                context.Workout.ConvertWorkoutControlsForConsole(Dependencies?.CurrentConsoleService?.ActiveConsole);
            }

            // Overwritten on every call, with null when no console is active or bounding fails.
            context.Workout.Controls = GetControls(context.Workout, context.Context.Context);

            if (Successor != null && context.Workout.Controls != null)
            {
                return await Successor.HandleRequest(context);
            }

            return null;
        }

        private System.Collections.Generic.List<Workout.Control> GetControls(Workout workout, Workout.WorkoutContext context)
        {
            IFitnessConsole console = Dependencies?.CurrentConsoleService?.ActiveConsole;

            // With no active console the controls are null, so HandleRequest ends the chain and
            // returns null.
            if (console == null)
            {
                return null;
            }

            System.Collections.Generic.List<Workout.Control> controls;

            if (context == Workout.WorkoutContext.Streaming)
            {
                controls = workout.BoundedControls(
                                UnitUtil.EnsureMps(SpeedUnit.Kph, Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MaxKph, -1),
                                Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MaxIncline,
                                Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MinIncline,
                                Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MaxResistanceLevel,
                                Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MinGear,
                                Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo.MaxGear);

                // An empty or null bounded list is fatal only for workouts that have a category. A
                // workout whose category is None may continue with an empty list.
                if (controls.CountSafe() < 1 && workout.Category() != Workout.WorkoutCategory.None)
                {
                    Log.Error("Workout", "Bounded control list was either null or empty. Could not create workout container.");
                    return null;
                }
            }
            else
            {
                // Non-streaming workouts get an empty list, not null, so the chain continues.
                controls = new System.Collections.Generic.List<Workout.Control>();
            }

            return controls;
        }
    }
}
