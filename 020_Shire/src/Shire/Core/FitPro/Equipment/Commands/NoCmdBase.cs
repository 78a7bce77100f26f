/*
 * Base for commands with no content that do not wait for a reply; each subclass still supplies its
 * Id.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public abstract class NoCmdBase : CommandBase<object>
    {
        protected NoCmdBase(Device device) : base(device)
        {
        }

        public override int ContentLength => 0;
        public override bool ExpectResponse { get; } = false;
    }
}
