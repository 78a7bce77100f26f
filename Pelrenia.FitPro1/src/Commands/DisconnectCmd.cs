/*
 * Sends the disconnect command id, with no content and no awaited reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class DisconnectCmd: NoCmdBase
    {
        public override Command Id => Command.Disconnect;
        public DisconnectCmd(Device device) : base(device) {}
    }
}
