/*
 * Extension getters that read the FitPro header from a raw response: device at byte 0, length at
 * byte 1, command id at byte 2, status at byte 3.
 */
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1
{
    public static class FitProByteExtensions
    {

        public static int GetFitProCommandLength(this byte[] bytes)
        {
            // Each getter treats null or fewer than 5 bytes as no frame and returns -1, None or
            // UnknownFailure.
            if (bytes == null || bytes.Length < 5) return -1;
            return bytes[1];
        }

        public static Device GetFitProDevice(this byte[] bytes)
        {
            if (bytes == null || bytes.Length < 5) return Device.None;
            return (Device) bytes[0];
        }

        public static Command GetFitProCommandId(this byte[] bytes)
        {
            if (bytes == null || bytes.Length < 5) return Command.None;
            return (Command)bytes[2];
        }

        internal static CmdStatus GetFitProCommandStatus(this byte[] bytes)
        {
            if (bytes == null || bytes.Length < 5) return CmdStatus.UnknownFailure;
            return (CmdStatus)bytes[3];
        }
    }
}
