/*
 * Base for commands with no content and no awaited reply, so each request is four bytes.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    abstract class NoCmdBase: CommandBase<object>
    {
        public override int ContentLength => 0;
        public override bool ExpectResponse { get; } = false;
        protected NoCmdBase(Device device) : base(device) {}
    }
}
