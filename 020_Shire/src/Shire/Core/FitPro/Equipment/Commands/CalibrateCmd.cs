/*
 * Builds a calibrate request whose single content byte is the calibration type, and reads back
 * only the status byte that the base parser takes from the reply.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class CalibrateCmd : CommandBase<CmdStatus>
    {
        private readonly int calibrationType;

        public CalibrateCmd(Device device, int calibrationType = 0) : base(device)
        {
            this.calibrationType = calibrationType;
        }

        public override Command Id => Command.Calibrate;

        public override int ContentLength => 1;

        protected override byte[] RequestContentBytes()
        {
            // The cast keeps the low byte only, so a type of 258 goes out as 2.
            return new[] {(byte) calibrationType};
        }

        public override CmdStatus SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            return Status;
        }
    }
}
