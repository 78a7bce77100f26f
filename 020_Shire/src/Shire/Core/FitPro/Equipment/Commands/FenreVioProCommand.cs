using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    /// <summary>
    /// A single request to a device, built as bytes and sent through the queue.
    /// </summary>
    public interface FenreVioProCommand
    {
        Command Id { get; }
        int Length { get; }
        Device Device { get; }
        CmdStatus Status { get; }
        /// <summary>
        /// The byte count sent should agree with Length.
        /// </summary>
        byte[] GetRequestBytes();
        /// <summary>
        /// When false, the sender does not wait for a reply and ResponseTimeoutMs has no effect.
        /// </summary>
        bool ExpectResponse { get; }

        // we need to specify how long to wait for a response; the recv timeout on the connection itself may not be appropriate
        int ResponseTimeoutMs { get; }

        // the amount of time to wait before trying to do a read
        int ReadDelayMs { get; }
    }

    public interface FenreVioProCommand<T> : FenreVioProCommand
    {
        /// <summary>
        /// Parses the reply into a typed result; called only for commands that expect a response.
        /// </summary>
        T SetResponseBytes(byte[] bytes);
    }
}
