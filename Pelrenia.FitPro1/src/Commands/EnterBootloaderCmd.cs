/*
 * Sends the enter-bootloader command id, with no content and no awaited reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class EnterBootloaderCmd: NoCmdBase
    {
        public override Command Id => Command.EnterBootloader;
        public EnterBootloaderCmd(Device device) : base(device) {}
    }
}
