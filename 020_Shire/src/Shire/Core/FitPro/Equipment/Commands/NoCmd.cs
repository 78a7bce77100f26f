/*
 * Defines the None command for a device, taking all other behaviour from NoCmdBase.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class NoCmd : NoCmdBase
    {
        public override Command Id
        {
            get { return Command.None; }
        }

        public NoCmd(Device device)
            : base(device)
        { }
    }
}
