/*
 * Defines the EnterBootloader command for a device; NoCmdBase supplies all behaviour except the
 * command id.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class EnterBootloaderCmd : NoCmdBase
    {
         public override Command Id
        {
            get { return Command.EnterBootloader; }
        }

        public EnterBootloaderCmd(Device device)
            : base(device)
        { }
    }
}
