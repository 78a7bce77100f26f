using System;
using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.Util
{
	/// <summary>
	/// An async reader/writer lock. Many readers can hold the lock concurrently, but only reads can occur during that time. Only one writer can hold the lock, and it excludes all readers and other writers.
	/// Please keep in mind that this class does not support read/write lock upgrades as it deals with async calls.
	/// Release the lock as many times as you've acquired it.
	/// To ensure proper thread-safety, always release the lock in a finally block.
	/// Usage example:
	/// var readerWriter = new AsyncReaderWriterLock();
	/// Example for when we only wanna read:
	/// await readerWriter.AcquireReaderLock();
	/// try
	/// {
	///    Do your stuff in here
	/// }
	/// finally
	/// {
	///    readerWriter.ReleaseReaderLock();
	/// }
	/// Example for when we wanna write. This prevents other locks to exist:
	/// await readerWriter.AcquireWriterLock();
	/// try
	/// {
	///    Do your stuff reading and writing here
	/// }
	/// finally
	/// {
	///    readerWriter.ReleaseWriterLock();
	/// }
	/// </summary>
	public class AsyncReaderWriterLock : IDisposable
	{
		/// <summary>
		/// readSemaphore is held by a writer, or by the first reader on behalf of all readers.
		/// writeSemaphore is the entry gate that every acquirer passes through.
		/// </summary>
		private readonly SemaphoreSlim readSemaphore = new SemaphoreSlim(1, 1);
		private readonly SemaphoreSlim writeSemaphore = new SemaphoreSlim(1, 1);
		protected int readerCount;

		/// <summary>
		/// Obtains a lock that can be used to exclude all other readers and writers.
		/// </summary>
		/// <returns>A task that completes when the lock is acquired.</returns>
		/// <param name="token">Token.</param>
		public async Task AcquireWriterLock(CancellationToken token = default(CancellationToken))
		{
			// Closing the entry gate first stops new readers from arriving. The wait below then
			// lasts only until the current readers drain.
			await writeSemaphore.WaitAsync(token).ConfigureAwait(false);

			try
			{
				await readSemaphore.WaitAsync(token).ConfigureAwait(false);
			}
			catch
			{
				// If the wait is cancelled, reopen the entry gate; otherwise nobody could ever
				// acquire the lock again.
				writeSemaphore.Release();
				throw;
			}
		}

		/// <summary>
		/// Releases the writer lock. Should be called in a finally block to ensure safety.
		/// </summary>
		public void ReleaseWriterLock()
		{
			// A writer holds both semaphores, so both must be released.
			readSemaphore.Release();
			writeSemaphore.Release();
		}

		/// <summary>
		/// Obtains a read-only lock that excludes writers. 
		/// The lock is only released when all readers have released it.
		/// </summary>
		/// <returns>A task that completes when the lock is acquired.</returns>
		/// <param name="token">Token.</param>
		public async Task AcquireReaderLock(CancellationToken token = default(CancellationToken))
		{
			await writeSemaphore.WaitAsync(token).ConfigureAwait(false);
			// Only the reader that moves the count from 0 to 1 takes readSemaphore. Later readers
			// ride on it. The gate is still held here, so a second reader cannot get past before
			// the first owns readSemaphore.
			if (Interlocked.Increment(ref readerCount) == 1)
			{
				try
				{
					await readSemaphore.WaitAsync(token).ConfigureAwait(false);
				}
				catch
				{
					// Undo the increment so the next reader retries taking readSemaphore.
					Interlocked.Decrement(ref readerCount);
					writeSemaphore.Release();
					throw;
				}
			}

			// The gate is held only while a reader is admitted, so readers run concurrently and a
			// queued writer blocks later readers.
			writeSemaphore.Release();
		}

		/// <summary>
		/// Releases the reader lock. Should be called in a finally block to ensure safety.
		/// </summary>
		public void ReleaseReaderLock()
		{
			// The last reader out (count 1 to 0) frees readSemaphore for a writer. This need not
			// be the reader that took it, since SemaphoreSlim has no owner.
			if (Interlocked.Decrement(ref readerCount) == 0)
			{
				readSemaphore.Release();
			}
		}

		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the semaphores.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				writeSemaphore.Dispose();
				readSemaphore.Dispose();
			}
		}
		#endregion
	}
}
