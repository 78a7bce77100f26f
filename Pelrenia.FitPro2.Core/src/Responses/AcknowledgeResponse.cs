/*
 * Turns an acknowledge payload into the command it confirms, keeping only the low four bits of the
 * first byte and dropping the device bits.
 */
using Pelrenia.FitPro2.Core.Commands;
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core.Responses;

internal class AcknowledgeResponse(Device device, byte payloadLength, byte[] payload) : ResponseBase<Command>(
    device,
    Responses.Response.Acknowledge,
    payloadLength,
    payload)
{
    protected override int MinPayloadLength => 1;

    /// <summary>
    /// MinPayloadLength of 1 guarantees that bytes[0] exists here.
    /// </summary>
    protected override Command ParsePayload(byte[] bytes) =>
        bytes[0].ToDeviceCommand()
            .command;
}
