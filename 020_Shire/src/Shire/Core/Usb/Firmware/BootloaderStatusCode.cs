/*
 * Keeps a registry of one-byte bootloader codes, covering both reply statuses and command
 * identifiers, each with a text description. Each static instance adds itself to the StatusCodes
 * dictionary when it is constructed, so GetBootloaderStatusCode can turn a byte read from the
 * device back into a shared instance. Shared instances let callers compare codes by reference, as
 * Packet.IsSuccess does. The order of the static fields matters: static initializers run in
 * textual order, so the dictionary must be declared above every instance or the first constructor
 * would write into a null field.
 */
using System.Collections.Generic;

namespace Shire.Core.Usb.Firmware
{
    public class BootloaderStatusCode
    {
        public readonly byte Id;
        public readonly string Description;

        /// <summary>
        /// Being private, the only codes are the static fields below; a second instance with an
        /// existing id would replace the earlier entry in the registry.
        /// </summary>
        private BootloaderStatusCode(byte id, string description)
        {
            Id = id;
            Description = description;
            // Registration happens during the type's static initialization, before any caller can
            // look up a code.
            StatusCodes[id] = this;
        }

        /// <summary>
        /// Any byte with no registered code maps to NoStatusCode instead of null or an exception;
        /// for example 0x01 has no entry and returns NoStatusCode.
        /// </summary>
        public static BootloaderStatusCode GetBootloaderStatusCode(byte id)
        {
            if (!StatusCodes.ContainsKey(id))
            {
                return NoStatusCode;
            }

            return StatusCodes[id];
        }

        /// <summary>
        /// Must stay declared before the instances below, because their constructors write into it
        /// while the static fields are initialized.
        /// </summary>
        private static readonly IDictionary<byte, BootloaderStatusCode> StatusCodes
            = new Dictionary<byte, BootloaderStatusCode>();

        /// <summary>
        /// Packet.IsSuccess treats a reply as successful only when its code is this instance.
        /// </summary>
        public static readonly BootloaderStatusCode CyretSuccess =
            new BootloaderStatusCode(0x00, "The command was successfully received and executed");

        public static readonly BootloaderStatusCode ErrVerify =
            new BootloaderStatusCode(0x02, "The verification of flash failed");

        public static readonly BootloaderStatusCode ErrLength =
            new BootloaderStatusCode(0x03, "The amount of data available is outside the expected range");

        public static readonly BootloaderStatusCode ErrData =
            new BootloaderStatusCode(0x04, "The data is not of the proper form");

        public static readonly BootloaderStatusCode ErrCommand =
            new BootloaderStatusCode(0x05, "The command is not recognized");

        public static readonly BootloaderStatusCode ErrDevice =
            new BootloaderStatusCode(0x06, "The expected device does not match the detected device.");

        public static readonly BootloaderStatusCode ErrVersion =
            new BootloaderStatusCode(0x07, "The bootloader version detected is not supported.");

        public static readonly BootloaderStatusCode ErrChecksum =
            new BootloaderStatusCode(0x08, "Packet checksum does not match the expected value");

        public static readonly BootloaderStatusCode ErrArray =
            new BootloaderStatusCode(0x09, "Flash array is not valid");

        public static readonly BootloaderStatusCode ErrRow =
            new BootloaderStatusCode(0x0A, "The flash row is not valid");

        public static readonly BootloaderStatusCode ErrApp =
            new BootloaderStatusCode(0x0C, "The application is not valid and cannot be set as active");

        public static readonly BootloaderStatusCode ErrActive =
            new BootloaderStatusCode(0x0D, "The application is currently marked as active");

        public static readonly BootloaderStatusCode ErrUnknown =
            new BootloaderStatusCode(0x0F, "An unknown error occurred");

        /// <summary>
        /// From here on the codes are the command identifiers that PacketFactory writes into
        /// outgoing packets.
        /// </summary>
        public static readonly BootloaderStatusCode CommandChecksum =
            new BootloaderStatusCode(0x31, "Verify the checksum for the bootloadable project");

        public static readonly BootloaderStatusCode CommandReportSize =
            new BootloaderStatusCode(0x32, "Reports the programmable portions of flash");

        public static readonly BootloaderStatusCode CommandAppStatus =
            new BootloaderStatusCode(0x33, "Gets the status info about the provided app status");

        public static readonly BootloaderStatusCode CommandErase =
            new BootloaderStatusCode(0x34, "Erase the specified flash row");

        public static readonly BootloaderStatusCode CommandSync =
            new BootloaderStatusCode(0x35, "Sync the bootloader and host application");

        public static readonly BootloaderStatusCode CommandAppActive =
            new BootloaderStatusCode(0x36, "Sets the active application");

        public static readonly BootloaderStatusCode CommandData =
            new BootloaderStatusCode(0x37, "Queue up a block of data for programming");

        public static readonly BootloaderStatusCode CommandENTER =
            new BootloaderStatusCode(0x38, "Enter the bootloader");

        public static readonly BootloaderStatusCode CommandProgram =
            new BootloaderStatusCode(0x39, "Program the specified row");

        public static readonly BootloaderStatusCode CommandGetRowChecksum =
            new BootloaderStatusCode(0x3A, "Compute flash row checksum for verification");

        public static readonly BootloaderStatusCode CommandExit =
            new BootloaderStatusCode(0x3B, "Exits the bootloader and resets the chip");

        public static readonly BootloaderStatusCode CommandGetMetadata =
            new BootloaderStatusCode(0x3C, "Reports the detadata for a selected application");

        public static readonly BootloaderStatusCode CommandVerifyFlashRow =
            new BootloaderStatusCode(0x45, "Verifies data in buffer with specified row in flash");

        /// <summary>
        /// Registered like the others, so looking up its own id returns it too.
        /// </summary>
        public static readonly BootloaderStatusCode NoStatusCode =
            new BootloaderStatusCode(0x4F, "No status");
    }
}
