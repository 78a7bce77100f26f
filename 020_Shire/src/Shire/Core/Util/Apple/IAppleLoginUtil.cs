/*
 * Says whether Apple sign-in is enabled and runs it asynchronously.
 */
using System.Threading.Tasks;

namespace Shire.Core.Util.Apple
{
    public interface IAppleLoginUtil
    {
        bool IsLoginEnabled { get; }
        Task<AppleResponse> Login();
    }
}
