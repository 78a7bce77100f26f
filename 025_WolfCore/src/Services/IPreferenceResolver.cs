using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Pelrenia.Core;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Resolves user and console preferences used for workout estimates.
    /// </summary>
    public interface IPreferenceResolver
    {
        ConsoleType ConsoleType { get; }
        /// <summary>
        /// Units are in the names: kilograms and meters.
        /// </summary>
        Task<double> UserWeightKgs();
        Task<double> UserHeightMeters();
        /// <summary>
        /// returns if user has imperial as preferred
        /// true => Metric
        /// false => Imperial
        /// </summary>
        /// <returns>the task that contains the result</returns>
        Task<bool> IsMetric();
        /// <summary>
        /// The given user's unit choice; without one, or for the signed-in user, the signed-in user's (see IsMetric).
        /// </summary>
        Task<bool> GetIsMetric(fenreVio.Api.DataObjects.User user = null, bool clubOwnerSettings = false);
        Task<IWorkoutEstimator> GetEstimator();

        /// <summary>
        /// A club guest's weight in kilograms (no account holds it), back to the default on reset.
        /// </summary>
        double GuestWeight { get; set; }
        void ResetGuestWeight();
        /// <summary>
        /// The unit choice used with no one signed in (a club guest) back to the club's default (the club owner's units).
        /// </summary>
        void ResetIsMetric();
    }
}
