using Android.Runtime;
using Com.Google.Android.Exoplayer2.Upstream;
using Java.Interop;
using System;

namespace Com.Google.Android.Exoplayer2.Extractor
{
    /// <summary>
    /// Provides data to be consumed by an <see cref="IExtractor"/>.
    /// </summary>
    [Register("com/google/android/exoplayer2/extractor/ExtractorInput", "", "Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker")]
    public partial interface IExtractorInput : IDataReader, global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns the length of the input in bytes, or -1 if the length is unknown.
        /// </summary>
        /// <returns>The length of the input in bytes, or -1 if the length is unknown</returns>
        long Length
        {
            // The JNI name "getLength" and signature "()J" must match the Java method exactly.
            // "()J" means no arguments and a Java long, which maps to the 64-bit C# long. The
            // connector string names the handler on the invoker type in the fenreVio.ExoPlayer
            // assembly, used when Java calls into a managed implementation. A value of -1 means
            // the length is unknown, so callers must test for it before doing arithmetic. For
            // example, with Length 1000 and Position 400 there are 600 bytes left. With an unknown
            // length the same subtraction gives -401, which is not a byte count. An implementation
            // that cannot know the size must return -1 rather than 0, since 0 reads as an empty
            // input.
            [Register("getLength", "()J", "GetGetLengthHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the current offset in the stream that is being peeked, in bytes.
        /// </summary>
        long PeekPosition
        {
            // Peeking looks ahead without consuming data. Peek, PeekFully and AdvancePeekPosition
            // move PeekPosition, and ResetPeekPosition sets it back to Position. The gap between
            // the two is how far the current lookahead reaches. For example, at Position 100 a
            // PeekFully of 8 bytes leaves PeekPosition at 108. ResetPeekPosition then returns
            // PeekPosition to 100, so the same 8 bytes can be examined again or read.
            // IExtractor.Sniff must leave positions restored on exit, and this reset is what makes
            // that possible after a failed format check. The JNI name and the "()J" signature must
            // stay in step with the Java getter, or the lookup fails at runtime.
            [Register("getPeekPosition", "()J", "GetGetPeekPositionHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the current offset in the stream that is being read, in bytes.
        /// </summary>
        /// <returns>The current offset in the stream that is being read, in bytes</returns>
        long Position
        {
            // Position is the offset of the next byte to be consumed by Read, ReadFully, Skip or
            // SkipFully. Peeking does not count as consuming. A retry position given to
            // SetRetryPosition is an offset in this same byte space. So a value taken from
            // Position before a step lets that step resume where it began if the same exception is
            // thrown again. The ReadFully and SkipFully overloads with allowEndOfInput return
            // false only when the end is hit before any data; ending part way still throws
            // EOFException. The JNI name "getPosition" and signature "()J" must match the Java
            // getter exactly, since the managed property name plays no part in the lookup.
            [Register("getPosition", "()J", "GetGetPositionHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Advances the peek position by a specified number of bytes without un-peeking the skipped bytes. Subsequent
        /// peek operations will read data starting from the increased peek position.
        /// </summary>
        /// <param name="length">The number of bytes by which the peek position should be advanced.</param>
        [Register("advancePeekPosition", "(I)V", "GetAdvancePeekPosition_IHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        void AdvancePeekPosition(int length);

        /// <summary>
        /// Advances the peek position by a specified number of bytes without un-peeking the skipped bytes. Subsequent
        /// peek operations will read data starting from the increased peek position.
        /// </summary>
        /// <param name="length">The number of bytes to skip before updating the peek position.</param>
        /// <param name="allowEndOfInput">True if encountering the end of the input having advanced only part way is allowed. False if
        ///     <see cref="IExtractor.ResultEndOfInput"/> should be returned in this case.</param>
        [Register("advancePeekPosition", "(IZ)Z", "GetAdvancePeekPosition_IZHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        bool AdvancePeekPosition(int length, bool allowEndOfInput);

        /// <summary>
        /// Peeks data from the peek position.
        /// </summary>
        /// <param name="target">The array into which data should be written.</param>
        /// <param name="offset">The offset in <paramref name="target"/> at which data should be written.</param>
        /// <param name="length">The maximum number of bytes to peek from the input.</param>
        /// <returns>
        /// The number of bytes peeked, or <see cref="IExtractor.ResultEndOfInput"/> if the input has ended. 
        /// </returns>
        [Register("peek", "([BII)I", "GetPeek_arrayBIIHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        int Peek(byte[] target, int offset, int length);

        /// <summary>
        /// Peeks at least <paramref name="length"/> bytes of data from the peek position.
        /// </summary>
        /// <param name="target">The array into which data should be written.</param>
        /// <param name="offset">The offset in <paramref name="target"/> at which data should be written.</param>
        /// <param name="length">The number of bytes to peek from the input.</param>
        /// <exception cref="Java.IO.IOException">The input could not be peeked from.</exception>
        /// <exception cref="Java.IO.EOFException">The input encountered the end of the stream.</exception>
        [Register("peekFully", "([BII)V", "GetPeekFully_arrayBIIHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        void PeekFully(byte[] target, int offset, int length);

        /// <summary>
        /// Peeks at least <paramref name="length"/> bytes of data from the peek position.
        /// </summary>
        /// <param name="target">The array into which data should be written.</param>
        /// <param name="offset">The offset in <paramref name="target"/> at which data should be written.</param>
        /// <param name="length">The number of bytes to peek from the input.</param>
        /// <param name="allowEndOfInput">True if encountering the end of the input before the data has been peeked in full
        ///     is allowed. False if an exception should be thrown in this case.</param>
        /// <returns><c>true</c> if the data has been peeked in full; <c>false</c> if the input has ended having peeked
        /// zero bytes.</returns>
        /// <exception cref="Java.IO.IOException">The input could not be peeked from.</exception>
        /// <exception cref="Java.IO.EOFException">
        ///     The input encountered the end of the stream having peeked only part way. Only
        ///     thrown if <paramref name="allowEndOfInput"/> is <c>false</c>.
        /// </exception>
        [Register("peekFully", "([BIIZ)Z", "GetPeekFully_arrayBIIZHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        bool PeekFully(byte[] target, int offset, int length, bool allowEndOfInput);

        /// <summary>
        /// Like <see cref="IDataReader.Read(byte[], int, int)"/> except that it guarantees to read enough bytes to fill <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The array into which data should be written.</param>
        /// <param name="offset">The offset in <paramref name="target"/> at which data should be written.</param>
        /// <param name="length">The number of bytes to read from the input.</param>
        /// <exception cref="Java.IO.IOException">The input could not be read from.</exception>
        /// <exception cref="Java.IO.EOFException">The input encountered the end of the stream before the data could be read in full.</exception>
        [Register("readFully", "([BII)V", "GetReadFully_arrayBIIHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        void ReadFully(byte[] target, int offset, int length);

        /// <summary>
        /// Like <see cref="IDataReader.Read(byte[], int, int)"/> except that it guarantees to read enough bytes to fill <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The array into which data should be written.</param>
        /// <param name="offset">The offset in <paramref name="target"/> at which data should be written.</param>
        /// <param name="length">The number of bytes to read from the input.</param>
        /// <param name="allowEndOfInput">True if encountering the end of the input having read no data is allowed, and should result in <c>false</c>
        /// being returned. False if the end of the input should be treated as an error.</param>
        /// <returns><c>true</c> if data is successfully read; <c>false</c> if the input has ended and <paramref name="allowEndOfInput"/> is <c>true</c>.</returns>
        /// <exception cref="Java.IO.IOException">The input could not be read from.</exception>
        /// <exception cref="Java.IO.EOFException">
        ///     The input encountered the end of the stream having read no data and <paramref name="allowEndOfInput"/> was
        ///     <c>false</c>.
        /// </exception>
        [Register("readFully", "([BIIZ)Z", "GetReadFully_arrayBIIZHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        bool ReadFully(byte[] target, int offset, int length, bool allowEndOfInput);

        /// <summary>
        /// Resets the peek position to the current read position.
        /// </summary>
        [Register("resetPeekPosition", "()V", "GetResetPeekPositionHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        void ResetPeekPosition();

        /// <summary>
        /// Configures the reader to resume from a specified position if the same exception is thrown
        /// from the method that's currently being executed.
        /// </summary>
        /// <param name="position">The position to resume from.</param>
        /// <param name="cause">The exception that would be thrown if there was no retry position.</param>
        [Register("setRetryPosition", "(JLjava/lang/Throwable;)V", "GetSetRetryPosition_JLjava_lang_Throwable_Handler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        [JavaTypeParameters(new string[] { "E extends java.lang.Throwable" })]
        void SetRetryPosition(long position, Java.Lang.Object cause);

        /// <summary>
        /// Skips a specified number of bytes in the stream.
        /// </summary>
        /// <param name="length">The maximum number of bytes to skip from the input.</param>
        /// <returns>The number of bytes skipped, or <see cref="IExtractor.ResultEndOfInput"/> if the input has ended.</returns>
        [Register("skip", "(I)I", "GetSkip_IHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        int Skip(int length);

        /// <summary>
        /// Skips <paramref name="length"/> bytes of data from the input.
        /// </summary>
        /// <param name="length">The number of bytes to skip.</param>
        /// <exception cref="Java.IO.IOException">The input could not be skipped.</exception>
        /// <exception cref="Java.IO.EOFException">The input encountered the end of the stream.</exception>
        [Register("skipFully", "(I)V", "GetSkipFully_IHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        void SkipFully(int length);

        /// <summary>
        /// Like <see cref="SkipFully(int)"/>, but guarantees to skip enough bytes to fill <paramref name="length"/> unless the end of the input
        /// is encountered before the specified length is skipped
        /// </summary>
        /// <param name="length">The number of bytes to skip from the input</param>
        /// <param name="allowEndOfInput">True if encountering the end of the input having skipped no data is allowed, and should result in <c>false</c>
        /// being returned. False if the end of the input should be failure.</param>
        /// <returns><c>true</c> if the requested number of bytes were skipped; <c>false</c> if the input has ended and <paramref name="allowEndOfInput"/> is <c>true</c>.</returns>
        /// <exception cref="Java.IO.IOException">The input could not be skipped.</exception>
        /// <exception cref="Java.IO.EOFException">The input encountered the end of the stream having skipped no data and <paramref name="allowEndOfInput"/> is <c>false</c>.</exception>
        [Register("skipFully", "(IZ)Z", "GetSkipFully_IZHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInputInvoker, fenreVio.ExoPlayer")]
        bool SkipFully(int length, bool allowEndOfInput);
    }
}
