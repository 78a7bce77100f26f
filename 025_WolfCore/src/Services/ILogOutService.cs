/*
 * Declares an async logout that by default navigates and shows the launch screen.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface ILogOutService
    {
        Task LogOut(bool skipNavigation = false, bool showLaunchScreen = true);
    }
}
