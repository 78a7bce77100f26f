/*
 * An exception that captures the packet sizing values and the comm lists at the point where an
 * item did not fit. Instances come only from the static Create, which returns the exception rather
 * than throwing it. The message lists the sizes and counts, the failed comm, and every comm that
 * follows it in the list. If building the message throws, Create returns an exception with a
 * fallback message that wraps the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shire.Core.Api;

namespace Shire.Core.FitPro.Equipment.Communication
{
    /// <summary>
    /// Allows us to debug a issue with an InvalidPacketSizeException
    /// </summary>
    public class InvalidPacketSizeException : Exception
    {
        private InvalidPacketSizeException(string message)
            : base(message)
        {
        }

        private InvalidPacketSizeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Null source or comms print an empty count. However, a null failedComm throws at its
        /// ToString call and a null comms throws at SkipWhile. Both cases land in the catch and
        /// produce the fallback exception.
        /// </summary>
        public static InvalidPacketSizeException Create(
            int sections,
            int maxSize,
            int responseSize,
            int itemSize,
            List<ICommItem> source,
            List<IBitFieldCommItem> comms,
            IBitFieldCommItem failedComm)
        {
            try
            {
                var messageBuilder = new StringBuilder();
                messageBuilder.AppendLine($"{nameof(sections)}: {sections}");
                messageBuilder.AppendLine($"{nameof(maxSize)}: {maxSize}");
                messageBuilder.AppendLine($"{nameof(responseSize)}: {responseSize}");
                messageBuilder.AppendLine($"{nameof(itemSize)}: {itemSize}");
                messageBuilder.AppendLine($"{nameof(source)}.Count: {source?.Count}");
                messageBuilder.AppendLine($"{nameof(comms)}.Count: {comms?.Count}");
                messageBuilder.AppendLine();
                messageBuilder.AppendLine("failedComm: " + failedComm.ToString());
                messageBuilder.AppendLine();
                // SkipWhile skips the items before failedComm, then Skip(1) drops failedComm itself.
                // Only the comms that follow failedComm are kept.
                var nextComms = comms.SkipWhile(x => x != failedComm).Skip(1).ToList();
                // For example, with comms [a, f, b, c] and failedComm f, two items follow.
                // Interface operands are compared by reference, so if failedComm is not in comms,
                // SkipWhile skips everything and the count is 0.
                messageBuilder.AppendLine($"{nameof(nextComms)}.Count: {nextComms?.Count}");
                foreach (var item in nextComms)
                {
                    messageBuilder.AppendLine(item.ToString());
                }

                return new InvalidPacketSizeException(messageBuilder.ToString());
            }
            catch (Exception e)
            {
                // Keeps the exception that broke message building as the inner exception, so the
                // reason is not lost.
                return new InvalidPacketSizeException("Failed to generate InvalidPacketSizeException message.", e);
            }
        }
    }
}
