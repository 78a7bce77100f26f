/*
 * An exception whose message records how many items were in each comm collection involved, plus
 * the sendingWriteFields flag. The constructors are private, so instances come only from Create.
 * Create returns the exception rather than throwing it. If building the message fails, Create
 * returns one with a fallback message that wraps that failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Communication
{
    /// <summary>
    /// Allows us to debug a issue with an empty CommList
    /// </summary>
    public class EmptyCommsException : Exception
    {
        private EmptyCommsException(string message)
            : base(message)
        {
        }

        private EmptyCommsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Writes one line per argument, formatted as "name.Count: value". A null collection prints
        /// an empty value because of the ?. operator, e.g. "readComms.Count: ". bitFieldComms is
        /// enumerated by Count(), so a lazy sequence runs here.
        /// </summary>
        public static EmptyCommsException Create(
            List<ICommItem> queue,
            IEnumerable<IBitFieldCommItem> bitFieldComms,
            bool sendingWriteFields,
            List<IBitFieldCommItem> targetComms,
            List<IBitFieldCommItem> commsThatFit,
            List<IBitFieldCommItem> readComms,
            List<IBitFieldCommItem> writeComms)
        {
            // Anything that throws while the message is built, such as enumerating bitFieldComms,
            // ends in the catch. Create therefore still hands back an exception instead of
            // failing.
            try
            {
                var messageBuilder = new System.Text.StringBuilder();
                messageBuilder.AppendLine($"{nameof(queue)}.Count: {queue?.Count}");
                messageBuilder.AppendLine($"{nameof(bitFieldComms)}.Count: {bitFieldComms?.Count()}");
                messageBuilder.AppendLine($"{nameof(sendingWriteFields)}: {sendingWriteFields}");
                messageBuilder.AppendLine($"{nameof(targetComms)}.Count: {targetComms?.Count}");
                messageBuilder.AppendLine($"{nameof(commsThatFit)}.Count: {commsThatFit?.Count}");
                messageBuilder.AppendLine($"{nameof(readComms)}.Count: {readComms?.Count}");
                messageBuilder.AppendLine($"{nameof(writeComms)}.Count: {writeComms?.Count}");

                return new EmptyCommsException(messageBuilder.ToString());
            }
            catch (Exception e)
            {
                return new EmptyCommsException("Failed to generate EmptyCommsException message.", e);
            }
        }
    }
}
