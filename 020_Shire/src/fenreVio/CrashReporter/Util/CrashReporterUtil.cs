/*
 * Writes crash reports to local storage as JSON files, one per call, and hands the crash reporter
 * to the rest of the app. Instance prefers the implementation registered with the Mvx container
 * and otherwise falls back to a lazily created local one. PersistError makes callers take turns
 * through PersistenceLock, a one-slot semaphore. It waits for the slot, creates the folder and a
 * uniquely named file, and adds the chain of exception types to the message. It then builds a
 * CrashReport that includes the current view model name, writes its JSON, and releases the slot in
 * finally.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Shire.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Services;
using fenreVio.Files;
using fenreVio.Logger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;
using Shire.Core.CrashReporter;
using PCLStorage;

namespace fenreVio.CrashReporter.Util
{
	public class CrashReporterUtil : ICrashReporterUtil
	{
		//Used to maintain a singleton reference to the base crash reporter in case Mx hasn't been initialized yet.  This can happen
		//if a crash occurs before Mx has been set up.  When that happens, we should just continue using our non-injected
		//crash reporter to allow the exception to serialized.
		static ICrashReporterUtil _instance;

		const string Tag = "CrashReporter";

		public static ICrashReporterUtil Instance
		{
			get
			{
				if (Mvx.TryResolve<ICrashReporterUtil>(out var crashReporter))
				{
					return crashReporter;
				}
				return _instance ?? (_instance = new CrashReporterUtil());
			}
		}
		/// <summary>
		/// An initial count of 1 allows one holder at a time; PersistError and
		/// PersistenceLockReleased both take it.
		/// </summary>
		public SemaphoreSlim PersistenceLock { get; } = new SemaphoreSlim(1);

		private CrashReporterUtil()
		{

		}

		public async Task PersistError(string crashDirectoryPath, string tag, string version, string message, System.Exception exception)
		{
			// Whenever a recovery manager is registered, it is told to prepare for shutdown before
			// the lock is awaited.
			if (Mvx.TryResolve<IShireRecoveryStateManager>(out var recoveryManager))
			{
				recoveryManager.PrepareToShutdown();
			}

			try
			{
				Log.Trace(Tag, $"Waiting for lock to persist error: {message} | {exception.GetType()}");

				//Try to obtain a lock, which prevents concurrent calls to this function.
				//If another call is on-going, this statement will wait until it's finished before
				//proceeding.
				await PersistenceLock.WaitAsync().ConfigureAwait(false);

				Log.Trace(Tag, $"Persisting error: {message} | {exception.GetType()}");
				var directoryPath = crashDirectoryPath;

				await FileSystem.Current.LocalStorage.CreateFolderAsync(directoryPath, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
				Log.Trace(Tag, "Successfully opened directory for storing crashes at location: " + directoryPath);

				// The name combines the exception's type and a new GUID, for example
				// System.IO.IOException followed by a dash and a GUID; GenerateUniqueName renames
				// the file further if that name already exists.
				var fileGuid = $"{exception.GetType()}-{Guid.NewGuid()}";

				var stream = await FileSystem.Current.LocalStorage.CreateFileAsync(Path.Combine(directoryPath, fileGuid + ".json"), CreationCollisionOption.GenerateUniqueName).ConfigureAwait(false);
				Log.Trace(Tag, "Successfully created crash report file named " + fileGuid + ".json");

				if (exception?.InnerException != null)
				{
					Log.Trace(Tag, "Adding details of InnerExceptions");
					// Example: an InvalidOperationException wrapping an IOException appends
					// "System.InvalidOperationException > System.IO.IOException > ", outermost
					// first, with each type followed by " > ".
					message = message + System.Environment.NewLine
							+ "Exception Types from outer to inner: " + System.Environment.NewLine
							+ string.Concat(GetInnerExceptions(exception).Select(ex => ex.GetType()?.ToString() + " > "));
				}
				else
				{
					Log.Trace(Tag, "No inner exception found--not adding details for those.");

				}

				var currentModel = CurrentViewModelName();
				Log.Trace(Tag, "Generating crash report with currentViewModelName: " + currentModel);



				var errorReport = new CrashReport()
				{
					Message = message,
					Tag = tag,
					Version = version,
					ExceptionType = exception.GetType(),
					Exception = exception,
					CurrentViewModelName = currentModel
				};

				Log.Trace(Tag, "Converting crash report to json");
				var crashReportJsonString = errorReport.ToJson();

				// A blank result from ToJson is treated as a serialization failure: the exception
				// is replaced by a CrashSerializationException that keeps only the type name, and
				// the report is serialized again.
				if (string.IsNullOrWhiteSpace(crashReportJsonString))
				{
					Log.Trace(Tag, "Error while serializing. Will report a CrashSerializationException instead.");

					errorReport.Exception = new CrashSerializationException($"Exception of type {errorReport.ExceptionType} could not be serialized");
					crashReportJsonString = errorReport.ToJson();
				}
				else
				{
					Log.Trace(Tag, "Successfully converted crash report to json--beginning to write data to " + fileGuid + ".json");
				}

				await stream.WriteAllTextAsync(crashReportJsonString).ConfigureAwait(false);

				Log.Trace(Tag, "Finished writing crash data json to file.");
			}
			catch (Exception ex)
			{
				// Errors from any step above are logged and not rethrown.
				Log.Error(Tag, "Unable to write to file", ex);
			}
			finally
			{
				//Whether success or failure, release local file-write lock.
				PersistenceLock.Release();
				Log.Trace(Tag, "Finished persisting error report.  Releasing lock.");
			}
		}

		IEnumerable<System.Exception> GetInnerExceptions(System.Exception ex)
		{
			// The do-while yields the starting exception itself before following InnerException
			// links, so the sequence runs from outermost to innermost.
			var innerException = ex;
			do
			{
				yield return innerException;
				innerException = innerException.InnerException;
			}
			while (innerException != null);
		}

		public Task PersistenceLockReleased()
		{
			// The wait completes by taking the one slot, which this method does not give back, so
			// a PersistError started afterwards waits at its WaitAsync until the semaphore is
			// released.
			return PersistenceLock.WaitAsync();
		}

		public string CurrentViewModelName()
		{
			try
			{
				// Returns the class name of the dialog presenter's current main view model, or an
				// empty string when nothing is registered, any link in the chain is null, or the
				// lookup throws.
				if (Mvx.TryResolve<IDialogPresenter>(out var dialogPresenter))
				{
					return dialogPresenter?.CurrentMainViewModel?.GetType()?.Name ?? string.Empty;
                }

				return string.Empty;
			}
			catch (Exception err)
			{
				Log.Error(Tag, "BaseCrashReporter.CurrentViewModelName", err);
				return string.Empty;
			}
		}
	}
}
