/*
 * Sends the connect command id, with no content and no awaited reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class ConnectCmd : NoCmdBase
    {
        public override Command Id => Command.Connect;

        public ConnectCmd(Device device) : base(device) {}
    }
}
