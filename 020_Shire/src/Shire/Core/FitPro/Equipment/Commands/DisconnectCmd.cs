/*
 * Defines the Disconnect command for a device; NoCmdBase supplies all behaviour except the command
 * id.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class DisconnectCmd : NoCmdBase
    {
        public override Command Id
        {
            get { return Command.Disconnect; }
        }

        public DisconnectCmd(Device device)
            : base(device)
        { }
    }
}
