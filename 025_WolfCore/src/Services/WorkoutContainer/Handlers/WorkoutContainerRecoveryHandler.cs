/*
 * Marks an already built container as a recovered workout and restores saved state from
 * context.RecoveryInfo. That state is the calorie-multiplier data, applied to a change-manager
 * decorator, and, for video workouts, the last video position. When there is no container it skips
 * all of this but still forwards. As the last handler it returns context.Container, which may be
 * null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Video;
using Shire.Core.Extensions;
using Shire.Core.Source.Services;
using Pelrenia.Core.Util.Calories;
using Shire.Core.FitPro.Console.BitFields;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerRecoveryHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerRecoveryHandler(IWorkoutContainerFactoryDependencies dependencies) : base(dependencies)
        {
        }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            if (context.Container != null)
            {
                context.Container.IsRecoveryWorkout = true;

                // FirstOrDefault combined with the as cast yields null when no decorator
                // implements ICalorieMultiplierRecoverable, and only the first matching decorator
                // is recovered.
                var decorator = context.Container.Console.ChangeManager.Decorators
                    .FirstOrDefault(arg => arg is ICalorieMultiplierRecoverable) as ICalorieMultiplierRecoverable;
                if (decorator != null)
                {
                    if (context.RecoveryInfo?.CalorieMultiplierRecoveryInfo != null)
                    {
                        decorator.Recover(context.RecoveryInfo.CalorieMultiplierRecoveryInfo);
                    }
                }

                // The video player is told to resume only when a saved time exists. A missing
                // player anywhere along the Dependencies chain makes the call a silent no-op.
                if (context.Container.Workout.IsVideoWorkout())
                {
                    if (context.RecoveryInfo?.LastVideoTimeSeconds != null)
                    {
                        Log.Trace("Workout", $"{nameof(WorkoutContainerRecoveryHandler)} recovering workout at time {context.RecoveryInfo.LastVideoTimeSeconds}");
                        Dependencies?.Media?.Video?.PreBufferedVideoPlayer?.RecoverVideo(context.RecoveryInfo.LastVideoTimeSeconds
                            .Value);
                    }
                    else
                    {
                        Log.Trace("Workout", $"{nameof(WorkoutContainerRecoveryHandler)} not recovering, no recovery time found");
                    }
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
