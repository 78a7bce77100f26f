using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.Decorators;

namespace Shire.Core.Services
{
    /// <summary>
    /// The forms the workout runners call, served by the competition service's own members.
    /// </summary>
    public static class CompetitionServiceExtensions
    {
        public static Task StartCompetitionAsync(this ICompetitionService service, FenreVioProConsole console, Workout workout, IWorkoutRunner runner, string wolfGeneratedId, bool isRecovered) =>
            service.StartCompetitionAsync(console, workout?.Id);

        public static void EndCompetition(this ICompetitionService service, bool workoutComplete) => service.EndCompetition();

        public static void AddMomentWithInfo(this ICompetitionService service, int currentTime, IList<IControlDecorator> decorators) =>
            service.AddMomentWithInfo(decorators);
    }
}
