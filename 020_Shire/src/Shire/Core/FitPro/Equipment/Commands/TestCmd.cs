/*
 * Defines the Test command for a device; NoCmdBase supplies all behaviour except the command id.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class TestCmd : NoCmdBase
    {
        public override Command Id
        {
            get { return Command.Test; }
        }

        public TestCmd(Device device)
            : base(device)
        { }
    }
}
