/*
 * Asks for an app review from the user.
 */
namespace Wolf.Core.Services
{
    public interface IAppReviewService
    {
        void RequestReview();
    }
}
