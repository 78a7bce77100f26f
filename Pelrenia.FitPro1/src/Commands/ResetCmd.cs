/*
 * Sends the Update command with no content and expects no reply; it is always addressed to the
 * main device.
 */
namespace Pelrenia.FitPro1.Commands
{
    class ResetCmd : CommandBase<NoCmd>
    {
        public override Command Id => Command.Update;
        public override int ContentLength => 0;
        public override bool ExpectResponse => false;

        public ResetCmd() : base(DataObjects.Device.Main)
        {
        }
    }
}
