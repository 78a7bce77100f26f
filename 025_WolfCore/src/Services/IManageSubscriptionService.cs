/*
 * Declares membership management: an async manage call, Fenrevio manage and upgrade actions, and
 * getters for the upgrade and manage links.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IManageSubscriptionService
    {
        Task ManageMembershipSubscription();
        void ManageFenrevioMembershipSubscription();
        void UpgradeFenrevioMembership();
        string GetUpgradeMembershipLink();
        string GetManageMembershipLink();
    }
}
