/*
 * Sends queued packets to a device one at a time and retries reads and writes. SendPacket
 * enqueues, and CheckQueue starts a single send loop guarded by isWriting. Each pass handles the
 * head packet and, in its finally block, calls CheckQueue again. A packet leaves the queue only
 * after success or after a give-up rule fires. Subclasses supply the transport through the
 * abstract Do* methods and gate the queue with ShouldCheckQueue and Initialized.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polly;
using fenreVio.Logger;

namespace Pelrenia.Core.Connection
{
    /// <summary>
    /// Queues and retries writes and reads to fenrevio-pro.
    /// </summary>
    public abstract class RetryingConnection : BaseConnection, IDeviceConnection
    {
        /// <summary>
        /// The maximum reading attempts.
        /// </summary>
        const int MaxReadAttempts = 10;
        /// <summary>
        /// The maximum writing attempts.
        /// </summary>
        const int MaxWriteAttempts = 50;
        /// <summary>
        /// Counts consecutive failed writes across passes. It is reset after a successful write, or
        /// after reaching MaxWriteAttempts, when the head packet is dropped.
        /// </summary>
        int failedWriteCount = 0;

        /// <summary>
        /// The head is the packet in flight. It is peeked, not removed, while being sent, so a
        /// failed pass retries the same packet.
        /// </summary>
        readonly Queue<SendPacket> PendingWrites = new Queue<SendPacket>();
        readonly string logTag;
        readonly AsyncPolicy sendAndReadRetryPolicy;

        /// <summary>
        /// True while a send pass runs. CheckQueue refuses to start a second pass, so packets are
        /// sent strictly in order.
        /// </summary>
        bool isWriting;

        long successfulReads;

        public int PendingWriteCount {
            get { return PendingWrites.Count; }
        }

        protected RetryingConnection(string logTag)
        {
            this.logTag = logTag;
            // Only bulk-read failures are retried. The whole ReadWrite is re-run, write included,
            // up to MaxReadAttempts times after the first try, with a log line from the fourth
            // retry on.
            sendAndReadRetryPolicy = Policy
                .Handle<RetryingConnectionReadException>()
                .RetryAsync(MaxReadAttempts,
                            (exception, attempts) =>
                            {
                                if (attempts > 3) {
                                    Log.Trace(logTag, $"Failed to read device. Attempted {attempts} times");
                                }
                            });
        }

        public async Task SendBytes(byte[] bytes)
        {
            // default(TimeSpan) is zero, so the reply is read with no extra delay.
            SendBytesWithReadDelay(bytes, default(TimeSpan));
        }

        public async Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay)
        {
            var packet = new SendPacket(bytes, true, true, delay);
            SendPacket(packet);
        }

        /// <summary>
        /// Queues the packet and tries to start sending at once. If sending is blocked or already
        /// running, the packet waits for a later pass.
        /// </summary>
        public void SendPacket(SendPacket packet)
        {
            if (packet == null)
                throw new ArgumentNullException("packet", "Do not waste RetryingConnection's time with nonsense.");

            PendingWrites.Enqueue(packet);
            CheckQueue(0);
        }

        /// <summary>
        /// Does nothing while blocked, busy or empty. Otherwise it marks the queue busy before the
        /// fire-and-forget pass starts, so a reentrant call cannot start a second pass.
        /// </summary>
        protected void CheckQueue(int retryCount)
        {
            if (!ShouldCheckQueue || !Initialized || isWriting || PendingWrites.Count == 0)
                return;

            isWriting = true;
            SendAndReadWithRetry(retryCount);
        }

        async void SendAndReadWithRetry(int retryCount)
        {
            var sendPacket = PendingWrites.Peek();

            try
            {
                // An empty packet is logged and dropped rather than sent, so the queue can move
                // on.
                if (sendPacket.Bytes == null || sendPacket.Bytes.Length == 0)
                {
                    Log.Error(logTag, "To send data, there must first be some data, instead Bytes is " + (sendPacket.Bytes == null ? "null" : "empty"));
                    DequeuePacket();
                }
                else
                {
                    await sendAndReadRetryPolicy.ExecuteAsync(async () => await ReadWrite(sendPacket));
                }
                // A pass that returns normally resets the count, even when the packet stayed
                // queued for a retry.
                retryCount = 0;
            }
            catch (RetryingConnectionReadException)
            {
                // The retry policy ran out, so the packet is dropped to unblock the queue.
                Log.Error(logTag, $"Got {MaxReadAttempts} failures reading bulk reply, giving up. Bytes sent={String.Join("-", sendPacket.Bytes)}");
                DequeuePacket();
                retryCount = 0;
            }
            catch (Exception e)
            {
                Log.Error(logTag, e.Message);
                Log.Error(logTag, e.StackTrace);
                // Any other exception leaves the packet queued and counts toward stopping the
                // loop.
                retryCount++;
            }
            finally
            {
                // Cleared before the recursive check so that CheckQueue can start the next pass.
                isWriting = false;
                // After MaxReadAttempts consecutive unexpected failures the loop stops. It resumes
                // on the next SendPacket or subclass CheckQueue call.
                if (retryCount < MaxReadAttempts)
                    CheckQueue(retryCount);
            }
        }

        /// <summary>
        /// Drops the writes not yet done (the device they were for has gone).
        /// </summary>
        protected void ClearPendingWrites() => PendingWrites.Clear();

        void DequeuePacket()
        {
            if (PendingWrites.Count > 0)
                PendingWrites.Dequeue();
        }

        /// <summary>
        /// A write failure or an empty reply returns null and leaves the packet at the head, so the
        /// next pass sends it again. A packet is dropped only after a successful reply, a write
        /// with no reply expected, or MaxWriteAttempts failed writes in a row.
        /// </summary>
        async Task<byte[]> ReadWrite(SendPacket packet)
        {
            if (await SendWriteRequest(packet?.Bytes, packet?.SendAsBulkTransfer ?? false))
            {
                failedWriteCount = 0;
                if (packet.GetReply)
                {
                    await Task.Delay(packet.ReadDelay);
                    var replyData = await SendReadRequest(packet.SendAsBulkTransfer);

                    if (replyData != null && replyData.Length > 0)
                    {
                        // Logs every 25th successful read, for example at 25, 50 and 75.
                        if (++successfulReads % 25 == 0)
                        {
                            Log.Error(logTag, $"Successful Read Requests: {successfulReads}");
                        }
                        DequeuePacket();
                        whenValueUpdated.OnNext(replyData);
                        return replyData;
                    }
                }
                else
                {
                    DequeuePacket();
                }
            }
            else if (++failedWriteCount >= MaxWriteAttempts)
            {
                Log.Error(logTag, $"Write request failed, request bytes: {BitConverter.ToString(packet.Bytes)}");
                failedWriteCount = 0;
                DequeuePacket();
            }

            return null;
        }

        /// <summary>
        /// For transaction based sends, sends the count of bytes given.
        /// </summary>
        /// /// <returns>success</returns>
        /// <param name="bytes">Bytes.</param>
        async Task<bool> SendWriteRequest(byte[] bytes, bool sendAsBulkTransfer)
        {
            // A null payload counts as a failed write, so it goes through the MaxWriteAttempts
            // path.
            if (bytes == null)
                return false;

            if (sendAsBulkTransfer)
            {
                var sentByteCount = await DoBulkWriteAsync(bytes);

                // Zero or negative counts fail, as DoBulkWriteAsync documents.
                return sentByteCount > 0;
            }
            return await DoWriteAsync(bytes);
        }

        /// <summary>
        /// For transaction based replies, reads the count of bytes expected.
        /// </summary>
        /// <returns>The read request.</returns>
        async Task<byte[]> SendReadRequest(bool readAsBulkTransfer)
        {
            // A fixed 64-byte buffer is used. The non-bulk path returns the whole buffer, so
            // ReadWrite's non-empty check always passes for it.
            var replyData = new byte[64];

            if (readAsBulkTransfer)
            {
                var readByteCount = await DoBulkReadAsync(replyData);

                // Only -1 throws and triggers the retry policy. Any other count, 0 included,
                // returns the full buffer.
                if (readByteCount == -1)
                    throw new RetryingConnectionReadException();
            }
            else
            {
                await DoReadAsync(replyData);
            }

            return replyData;
        }

        /// <summary>
        /// When true, CheckQueue performs the TaskQueue logic, when false, it does nothing.
        /// </summary>
        /// <value><c>true</c> if should check queue; otherwise, <c>false</c>.</value>
        protected abstract bool ShouldCheckQueue { get; }

        /// <summary>
        /// Bulk writes the specified count of bytes from the given buffer.
        /// </summary>
        /// <returns>The actual count of bytes written. Zero or less indicates failure.</returns>
        /// <param name="buffer">Buffer.</param>
        protected abstract Task<int> DoBulkWriteAsync(byte[] buffer);

        protected abstract Task<bool> DoWriteAsync(byte[] bytes);

        /// <summary>
        /// Bulk reads the specified count of bytes int the given buffer.
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        protected abstract Task<int> DoBulkReadAsync(byte[] buffer);

        protected abstract Task DoReadAsync(byte[] replyData);

        public abstract Task<Boolean> Disconnect();

        public abstract void Dispose();

        /// <summary>
        /// Nested and private, so only reads inside this class can trigger the retry policy.
        /// </summary>
        class RetryingConnectionReadException : Exception
        {
            public RetryingConnectionReadException() : base("Failed to read from device")
            {
            }
        }
    }
}
