/*
 * Sends one content byte holding the calibration type and returns only the status byte parsed from
 * the reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class CalibrateCmd : CommandBase<CmdStatus>
    {
        private readonly int calibrationType;
        public override Command Id => Command.Calibrate;
        public override int ContentLength => 1;

        public CalibrateCmd(Device device, int calibrationType = 0) : base(device)
        {
            this.calibrationType = calibrationType;
        }

        /// <summary>
        /// The cast keeps only the low eight bits, so a calibration type of 256 is sent as 0.
        /// </summary>
        protected override byte[] RequestContentBytes() => new byte[] { (byte)calibrationType };

        public override CmdStatus SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            return Status;
        }
    }
}
