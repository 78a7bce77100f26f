/*
 * Builds a competition participant asynchronously from a workout, with the current console service
 * and API service passed in as inputs.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Api.FenreVio.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Services.Competition
{
    public interface IWorkoutControlToParticipantConverter
    {
        Task<CompetitionParticipant> Create(Workout workout, ICurrentConsoleService consoleService, IFenrevioApiService fenrevioApi);
    }
}
