using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class ResetCmd : CommandBase<NoCmd>
    {
        public ResetCmd() : base(Device.Main)
        {
        }

        // We are using Update since it does the reset and then responds that you should restart the console.
        // This avoids the console having to respond after it was reset, because a reset doesn't respond. 
        public override Command Id => Command.Update;

        public override int ContentLength => 0;

        /// <summary>
        /// No reply is awaited, so no timeout applies to this command.
        /// </summary>
        public override bool ExpectResponse { get; } = false;
    }
}
