/*
 * Defines the Connect command for a device; NoCmdBase supplies all behaviour except the command
 * id.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class ConnectCmd : NoCmdBase
    {
        public override Command Id
        {
            get { return Command.Connect; }
        }

        public ConnectCmd(Device device)
            : base(device)
        { }
    }
}
