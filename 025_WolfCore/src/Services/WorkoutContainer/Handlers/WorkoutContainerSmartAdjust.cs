/*
 * Tells the workout feature service that a workout is starting, passing the machine type, the
 * personal-training settings, whether the console reports a recoverable workout, and whether this
 * is a video workout. If smart adjust is then available, it builds a WorkoutChangeLevel, stores it
 * on the context and the runner, and sets the runner's HR training service software number and
 * console type. It relies on context.Runner already being set by the runner handler. It then
 * forwards, or returns context.Container when it is the last handler.
 */
using System.Threading.Tasks;
using Shire.Core.Extensions;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Source.Services.Playback.ChangeLevel;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerSmartAdjust : BaseWorkoutContainerHandler
    {
        public WorkoutContainerSmartAdjust(IWorkoutContainerFactoryDependencies dependencies)
            : base(dependencies)
        {
        }
        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            IConsoleBasicInfo consoleBasicInfo = Dependencies.CurrentConsoleService.ActiveConsole.LatestBasicInfo;
            // A console that has not yet reported basic info counts as not being in a recoverable
            // workout.
            bool recoverableWorkout = consoleBasicInfo != null && consoleBasicInfo.IsInRecoverableWorkout();
            
            if (Dependencies != null)
            {
                // A missing console info is reported as ConsoleType.Unknown rather than stopping
                // the chain.
                Dependencies.WorkoutFeatureService.WorkoutStarting(
                    context.Workout, context.Context.Context, Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo?.MachineType ?? Pelrenia.Core.ConsoleType.Unknown, 
                    Dependencies.PersonalTrainingSettings.ActivePulseEnabled, Dependencies.PersonalTrainingSettings.SmartAdjustEnabled,
                    recoverableWorkout,
                    context.Workout.IsVideoWorkout()
                );
            
                // Availability is checked only after WorkoutStarting has received the workout and
                // the enabled settings.
                if (Dependencies.WorkoutFeatureService.IsSmartAdjustAvailableInWorkout())
                {
                    var changeLevelFactory = new ChangeLevelFactory(Dependencies.InAppNotificationService, Dependencies.WorkoutFeatureService, context.Workout, context.IsMetric, Dependencies.CurrentConsoleService.ActiveConsole);
                    context.WorkoutChangeLevel = new WorkoutChangeLevel(
                        changeLevelFactory,
                        Dependencies.WorkoutFeatureService,
                        Dependencies.InAppNotificationService,
                        Dependencies.CurrentConsoleService.ActiveConsole,
                        context.Workout,
                        context.IsMetric);

                    // The same change-level object stays on context, and WorkoutContainerHandler
                    // later gives it the container's in-workout metrics manager.
                    context.Runner.WorkoutChangeLevel = context.WorkoutChangeLevel;
                    context.Runner.HRTrainingService.SoftwareNumber = Dependencies.DeviceInfo.SoftwareNumber;
                    context.Runner.HRTrainingService.ConsoleType = Dependencies.CurrentConsoleService.ActiveConsole.ConsoleInfo?.MachineType ?? Pelrenia.Core.ConsoleType.Unknown;
                }
            }
         
            if (Successor != null)
            {
                return await Successor.HandleRequest(context);
            }

            return context.Container;
        }
    }
}
