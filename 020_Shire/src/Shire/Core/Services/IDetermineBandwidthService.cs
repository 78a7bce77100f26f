/*
 * Measures throughput in kilobytes per second from a file count and a remote target file.
 */
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface IDetermineBandwidthService
    {
        Task<double> DetermineKilobytesPerSecond(int files, string targetRemoteFile);
    }
}
