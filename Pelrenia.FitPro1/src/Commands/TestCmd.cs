/*
 * Sends the Test command to the given device, with all other behaviour taken from NoCmdBase.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class TestCmd : NoCmdBase
    {
        public override Command Id => Command.Test;

        public TestCmd(Device device) : base(device)
        {
        }
    }
}
