/*
 * Sends raw bytes as one exchange and returns the reply; the delay and timeout argument is
 * nullable, so it may be omitted.
 */
using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Commands;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Communication
{
    public interface IQueueManagerAdapter
    {
        Task<byte[]> SendBytes(byte[] bytes, bool expectResponse, FitProCommunicationDelayAndTimeout? delayAndTimeout);
    }
}
