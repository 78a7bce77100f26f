/*
 * Base for framed device commands. GetRequestBytes builds a packet of device byte, total length,
 * command id, content bytes and a trailing checksum. SetResponseBytes reads the device, the length
 * and the status back from the reply's header. Subclasses supply Id, ContentLength and content,
 * and their parsers call the base first so that Device and Status are set before they read the
 * body.
 */
using System;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    abstract class CommandBase<T> : FenreVioProCommand<T>
    {
        public const int CmdResponseOverheadSize = 4;

        public abstract Command Id { get; }
        public abstract int ContentLength { get; }
        
        /// <summary>
        /// The four overhead bytes are device, length, id and checksum, so one content byte gives a
        /// five-byte packet.
        /// </summary>
        public int Length => ContentLength + CmdResponseOverheadSize;

        public virtual bool ExpectResponse { get; } = true;
        public virtual int ResponseTimeoutMs { get; } = 2500;
        public virtual int ReadDelayMs { get; } = 400;

        public Device Device { get; protected set; }
        public CmdStatus Status { get; protected set; }
        protected int ResponseLength { get; set; }
        public string Sent { get; protected set; }
        public string Received { get; protected set; }

        protected CommandBase(Device device = Device.Main) => Device = device;
        
        protected virtual byte[] RequestContentBytes() => Array.Empty<byte>();

        public virtual byte[] GetRequestBytes()
        {
            var content = RequestContentBytes();

            var bytes = new byte[Length];
            bytes[0] = (byte) Device;
            bytes[1] = (byte) Length;
            bytes[2] = (byte) Id;
            content.CopyTo(bytes, 3);

            // The checksum is computed over the whole buffer while its last slot is still zero.
            bytes[Length - 1] = EquipmentUtil.GetCheckSum(bytes);

            Sent = BitConverter.ToString(bytes);
            return bytes;
        }

        public virtual T SetResponseBytes(byte[] bytes)
        {
            Device = (Device) bytes[0];
            ResponseLength = bytes[1];
            // Byte 2 of the reply is skipped, and byte 3 carries the status.
            Status = (CmdStatus) bytes[3];
            return default;
        }
    }
}
