using System;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    /// <summary>
    ///     Performs the construction of a generic Command. It can construct both requests and responses from bytes, so that we
    ///     don't have to do byte manipulation in each command. This allows for each Command to have simple functions that
    ///     return a byte[] for requests, and construct a response from a byte[].
    /// </summary>
    public abstract class CommandBase<T> : FenreVioProCommand<T>
    {
        /// <summary>
        /// Four frame bytes: device, length, id and a trailing checksum.
        /// </summary>
        public const int CmdResponseOverheadSize = 4;

        /// <summary>
        ///     Constructor for child classes
        /// </summary>
        /// <param name="device">The Device that is sending the command. This is always sent as the first byte of bytes sent</param>
        protected CommandBase(Device device = Device.Main)
        {
            Device = device;
        }

        /// <summary>
        ///     The ID of this command. This will always be the third byte of any request byte message.
        /// </summary>
        public abstract Command Id { get; }

        /// <summary>
        ///     The length of the content to be read in a response, minus the overhead of the reply
        /// </summary>
        public abstract int ContentLength { get; }

        /// <summary>
        ///     The length of the contents that will be sent or received, including the content and 4 common bytes in the command
        /// </summary>
        public int Length => ContentLength + CmdResponseOverheadSize;

        /// <summary>
        ///     The Device that was talked to on the Command
        /// </summary>
        public Device Device { get; protected set; }

        /// <summary>
        ///     The Status Byte that was returned with the command. It is used in most commands as an error code
        /// </summary>
        public CmdStatus Status { get; protected set; }

        /// <summary>
        ///     The expected response length of the Command
        /// </summary>
        protected int ResponseLength { get; set; }

        public virtual bool ExpectResponse { get; } = true;

        public string Sent { get; protected set; }

        public string Received { get; protected set; }

        public virtual int ResponseTimeoutMs { get; } = 2500;

        public virtual int ReadDelayMs { get; } = 400;

        /// <summary>
        ///     Prepares the sending bytes of this command, by adding together all the Bytes from its Contents
        ///     plus the 4 overhead bytes that are constant between Commands.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetRequestBytes()
        {
            var requestContentBytes = RequestContentBytes();
            // Requests are laid out as device, length, id, then the content, then a checksum, so
            // the content must fit in exactly ContentLength bytes.
            var bytes = new byte[Length];

            bytes[0] = (byte) Device;
            // The length byte counts the whole frame, overhead included, so frames are limited to
            // 255 bytes.
            bytes[1] = (byte) Length;
            bytes[2] = (byte) Id;
            requestContentBytes.CopyTo(bytes, 3);
            // The checksum is taken over the whole buffer while its last byte is still zero.
            bytes[Length - 1] = EquipmentUtil.GetCheckSum(bytes);
            Sent = BitConverter.ToString(bytes);
            return bytes;
        }

        /// <summary>
        ///     Constructs the response from this command, by parsing the response bytes that are passed in
        /// </summary>
        /// <param name="bytes">The byte[] we received from the Device</param>
        /// <returns></returns>
        public virtual T SetResponseBytes(byte[] bytes)
        {
            // Device, expected length and status are taken from the reply and replace the values
            // of the request.
            Device = (Device) bytes[0];
            ResponseLength = bytes[1];
            Status = (CmdStatus) bytes[3];
            // Subclasses call this first and then parse from offset 4, past the header and the
            // status byte.
            return default(T);
        }

        /// <summary>
        ///     Constructs the request by submitting a byte[]. These are the request content bytes only, and do not include the
        ///     common command overhead.
        /// </summary>
        /// <returns></returns>
        protected virtual byte[] RequestContentBytes()
        {
            return new byte[0];
        }
    }
}
