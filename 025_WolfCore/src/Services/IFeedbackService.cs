/*
 * Sends feedback text and returns a bool result. It can optionally take a user, a cancellation
 * token and a supplemental crash log report.
 */
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    public interface IFeedbackService
    {
        Task<bool> SendFeedback(string feedbackText, User user = null, CancellationToken cancellationToken = default(CancellationToken), string supplementalCrashLogReport = null);
    }
}
