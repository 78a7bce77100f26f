/*
 * Describes a command for one device: its id, length, request bytes, whether a reply comes and how
 * long to wait for it. The typed form parses that reply.
 */
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    internal interface FenreVioProCommand
    {
        Command Id { get; }
        int Length { get; }
        Device Device { get; }
        CmdStatus Status { get; }
        byte[] GetRequestBytes();
        bool ExpectResponse { get; }
        int ResponseTimeoutMs { get; }
        int ReadDelayMs { get; }
    }

    internal interface FenreVioProCommand<T> : FenreVioProCommand
    {
        T SetResponseBytes(byte[] bytes);
    }
}
