using Shire.Core.Services.Playback.Decorators;
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Shire.Core.Services
{
    /// <summary>
    /// Holds the activity log id for the competition session in progress.
    /// </summary>
    public interface ICompetitionService
    {
        string ActivityLogId { get; set; }

        /// <summary>
        /// Starts a competition for the given console and workout id.
        /// </summary>
        Task StartCompetitionAsync(FenreVioProConsole console, string workoutId);

        void EndCompetition();

        /// <summary>
        /// Records a moment built from the supplied control decorators.
        /// </summary>
        void AddMomentWithInfo(IList<IControlDecorator> decorators);

        /// <summary>
        /// The number of each moment added (one a second of workout), for the leaderboard page.
        /// </summary>
        System.IObservable<int> SendNextMoment { get; }

        /// <summary>
        /// Drops the competition of a workout that is not saved.
        /// </summary>
        Task DeleteCurrentCompetitionData();
    }
}
