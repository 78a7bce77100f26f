/*
 * Sends the None command id, with no content or reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class NoCmd: NoCmdBase
    {
        public override Command Id => Command.None;
        public NoCmd(Device device) : base(device) {}
    }
}
