namespace Pelrenia.FitPro1.Equipment.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Pelrenia.FitPro1.Communication;

    /// <summary>
    ///     Represents and exception that is thrown when no <see cref="IBitFieldCommItem" /> comms could be generated.
    /// </summary>
    /// <seealso cref="System.Exception" />
    internal class EmptyCommsException : Exception
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EmptyCommsException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        private EmptyCommsException(string message)
            : base(message) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EmptyCommsException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        private EmptyCommsException(string message, Exception innerException)
            : base(message, innerException) { }

        #endregion

        #region Methods

        /// <summary>
        ///     Creates an instance of <see cref="EmptyCommsException" />
        /// </summary>
        /// <param name="queue">The queue.</param>
        /// <param name="bitFieldComms">The bit field comms.</param>
        /// <param name="sendingWriteFields">if set to <c>true</c> [sending write fields].</param>
        /// <param name="targetComms">The target comms.</param>
        /// <param name="commsThatFit">The comms that fit.</param>
        /// <param name="readComms">The read comms.</param>
        /// <param name="writeComms">The write comms.</param>
        /// <returns>A new instance of <see cref="EmptyCommsException" />.</returns>
        public static EmptyCommsException Create(List<ICommItem> queue, IEnumerable<IBitFieldCommItem> bitFieldComms, bool sendingWriteFields, List<IBitFieldCommItem> targetComms, List<IBitFieldCommItem> commsThatFit, List<IBitFieldCommItem> readComms, List<IBitFieldCommItem> writeComms)
        {
            // Create returns the exception rather than throwing it. If building the message fails,
            // for example while enumerating bitFieldComms, the catch still hands the caller an
            // EmptyCommsException to throw.
            try
            {
                var building = new System.Text.StringBuilder();

                // A null list prints an empty count through the null-conditional operator rather
                // than stopping the message, e.g. "queue.Count: ".
                building.AppendLine($"{nameof(queue)}.Count: {queue?.Count}");
                // Count() walks the whole sequence, so a deferred query behind bitFieldComms runs
                // again here and may throw.
                building.AppendLine($"{nameof(bitFieldComms)}.Count: {bitFieldComms?.Count()}");
                building.AppendLine($"{nameof(sendingWriteFields)}: {sendingWriteFields}");
                building.AppendLine($"{nameof(targetComms)}.Count: {targetComms?.Count}");
                building.AppendLine($"{nameof(commsThatFit)}.Count: {commsThatFit?.Count}");
                building.AppendLine($"{nameof(readComms)}.Count: {readComms?.Count}");
                building.AppendLine($"{nameof(writeComms)}.Count: {writeComms?.Count}");

                return new EmptyCommsException(building.ToString());
            }
            catch (Exception outerException)
            {
                // The fallback drops all counts gathered so far and keeps only the failure that
                // stopped the message, as the inner exception.
                const string Message = "Failed to generate " + nameof(EmptyCommsException) + " message.";
                return new EmptyCommsException(Message, outerException);
            }
        }
        #endregion
    }
}
