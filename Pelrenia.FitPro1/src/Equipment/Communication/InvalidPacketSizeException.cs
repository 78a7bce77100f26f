namespace Pelrenia.FitPro1.Equipment.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Pelrenia.FitPro1.Communication;

    /// <summary>
    ///     Represents an exception that is thrown when an invalid packet size is generated
    /// </summary>
    /// <seealso cref="System.Exception" />
    internal class InvalidPacketSizeException : Exception
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidPacketSizeException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        private InvalidPacketSizeException(string message)
            : base(message) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidPacketSizeException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        private InvalidPacketSizeException(string message, Exception innerException)
            : base(message, innerException) { }

        #endregion

        #region Methods

        /// <summary>
        ///     Creates an instance of <see cref="InvalidPacketSizeException" />
        /// </summary>
        /// <param name="sections">The sections.</param>
        /// <param name="maxSize">Maximum size of the packet.</param>
        /// <param name="responseSize">Size of the response.</param>
        /// <param name="itemSize">Size of the item.</param>
        /// <param name="source">The source.</param>
        /// <param name="comms">The communication.</param>
        /// <param name="failedComm">The failed comm.</param>
        /// <returns>A new instance of <see cref="InvalidPacketSizeException" />.</returns>
        public static InvalidPacketSizeException Create(int sections, int maxSize, int responseSize, int itemSize, List<ICommItem> source, List<IBitFieldCommItem> comms, IBitFieldCommItem failedComm)
        {
            // Create returns the exception rather than throwing it. Any failure while formatting
            // falls to the catch, so the caller still gets an InvalidPacketSizeException to throw.
            try
            {
                var building = new System.Text.StringBuilder();

                building.AppendLine($"{nameof(sections)}: {sections}");
                building.AppendLine($"{nameof(maxSize)}: {maxSize}");
                building.AppendLine($"{nameof(responseSize)}: {responseSize}");
                building.AppendLine($"{nameof(itemSize)}: {itemSize}");
                // Null lists print an empty count here, but comms is used again below without the
                // null-conditional operator, so a null comms ends in the fallback message.
                building.AppendLine($"{nameof(source)}.Count: {source?.Count}");
                building.AppendLine($"{nameof(comms)}.Count: {comms?.Count}");
                building.AppendLine();
                // A null failedComm throws here and also leads to the fallback message, discarding
                // the sizes already written.
                building.AppendLine($"failedComm: {failedComm.ToString()}");
                building.AppendLine();

                var nextComms = comms.SkipWhile(x => x != failedComm).Skip(1).ToList();

                building.AppendLine($@"{nameof(nextComms)}.Count: {nextComms?.Count}");

                // What is listed for each item depends entirely on that item's ToString(), one
                // item per line.
                foreach (var comm in nextComms)
                {
                    building.AppendLine(comm.ToString());
                }

                return new InvalidPacketSizeException(building.ToString());
            }
            catch (Exception outerException)
            {
                // The inner exception keeps whatever stopped the detailed message from being
                // built.
                const string Message = "Failed to generate " + nameof(InvalidPacketSizeException) + " message.";
                return new InvalidPacketSizeException(Message, outerException);
            }
        }
        #endregion
    }
}
