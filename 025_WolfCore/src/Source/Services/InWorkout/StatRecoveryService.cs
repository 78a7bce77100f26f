/*
 * Saves each reading of a workout's stats as a binary record in a per-workout file under a local
 * storage folder, and later reads those records back into a fresh ConsoleStateStats.
 * InitializeWorkout opens or creates the file named by the workout id, opens a stream at its end
 * and subscribes to the stats object, so each reading goes through SaveStat onto the open writer.
 * SaveFolder, File, Stream and Writer are shared by all methods; SaveStat needs InitializeWorkout
 * to have opened the writer first. CloseGracefully ends the subscription and releases the stream,
 * and deleting the recording workout's file closes it first.
 */
using fenreVio.Files;
using fenreVio.Logger;
using Shire.Core.Services;
using Pelrenia.Core;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PCLStorage;
using FileAccess = PCLStorage.FileAccess;

namespace Wolf.Core.Source.Services.InWorkout
{
    public class StatRecoveryService : IStatRecoveryService
    {
        private const string LogTag = nameof(StatRecoveryService);
        /// <summary>
        /// Folder under local storage, created or opened on first use by whichever public method
        /// needs it.
        /// </summary>
        public const string SaveFolderName = ".wolfActivityMetrics";

        /// <summary>
        /// Null until InitializeWorkout opens a stream, and null again after CloseGracefully.
        /// </summary>
        private BinaryWriter Writer { get; set; }

        private IFolder SaveFolder { get; set; }

        private IFile File { get; set; }

        private FileStream Stream { get; set; }

        /// <summary>
        /// Replaced on each OpenStream; cancelling it cancels an open still in progress.
        /// </summary>
        private CancellationTokenSource streamCancellationToken;

        private IDisposable statsChangedSub;

        private readonly IFileSystem fileSystem;

        public StatRecoveryService(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public async Task InitializeWorkout(ConsoleStateStats consoleStateStats, string workoutId)
        {
            try
            {
                // The earlier stats object's readings stop here, so none reach this workout's file.
                statsChangedSub?.Dispose();

                // Contains means a new id that is part of the current file name counts as the same
                // workout, so that stream is not closed here.
                if (this.Stream != null && File != null && !File.Name.Contains(workoutId))
                {
                    this.Stream?.Close();
                }

                if (SaveFolder == null)
                {
                    SaveFolder = await GetSaveFolder();
                }

                // OpenIfExists keeps records already saved when the same workout id is initialized
                // again.
                this.File = await SaveFolder.CreateFileAsync(workoutId, CreationCollisionOption.OpenIfExists);

                Log.Trace(LogTag, File.Path + " " + File.Name);

                await OpenStream();

                // The subscription is kept and replaced on the next call, so each reading is written
                // once; CloseGracefully ends it.
                statsChangedSub = consoleStateStats.ConsoleStateStatsChanged.Subscribe(OnNextConsoleStatsChanged);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller's task still completes.
                Log.Error("Workout", "Something went wrong trying to initialize the recovery service for the workout.", ex);
            }
        }

        private async Task<IFolder> GetSaveFolder()
        {
            return await fileSystem.LocalStorage.CreateFolderAsync(SaveFolderName, CreationCollisionOption.OpenIfExists);
        }

        private async Task OpenStream()
        {
            // Cancels a pending open from an earlier call before a new token is made.
            this.streamCancellationToken?.Cancel();
            this.streamCancellationToken = new CancellationTokenSource();

            this.Stream = await File.OpenAsync(FileAccess.ReadWrite, streamCancellationToken.Token);
            // New records go after the ones already saved for this workout.
            this.Stream.Seek(0, SeekOrigin.End);
            this.Writer = new BinaryWriter(this.Stream);
        }

        private void OnNextConsoleStatsChanged((double Value, double Timestamp, FitnessValue type) obj)
        {
            SaveStat(obj.type, obj.Value, obj.Timestamp);
        }

        /// <summary>
        /// Each record is 20 bytes, a 4-byte type code then two 8-byte doubles; RecoverStats reads
        /// in this same order, so changing it breaks reading older files.
        /// </summary>
        public void SaveStat(FitnessValue type, double value, double timestamp)
        {
            Writer.Write((int)type);
            Writer.Write(value);
            Writer.Write(timestamp);
        }

        public void CloseGracefully()
        {
            this.streamCancellationToken?.Cancel();
            statsChangedSub?.Dispose();
            statsChangedSub = null;

            // Pushes buffered bytes to the file before the handle is released.
            this.Stream?.Flush();
            this.Stream?.Close();
            this.Stream?.Dispose();
            this.Stream = null;

            this.Writer?.Close();
            this.Writer?.Dispose();
            this.Writer = null;
        }

        public async Task<ConsoleStateStats> RecoverStats(string workoutId, CancellationToken token = default(CancellationToken))
        {
            // Always returns a ConsoleStateStats because in the event there is nothing inside we need to return a new object by default
            var stats = new ConsoleStateStats();

            if (SaveFolder == null)
            {
                SaveFolder = await GetSaveFolder();
            }

            // Read through its own reference, so File stays the recording workout's file.
            var file = await SaveFolder.GetFileAsync(workoutId, token);
            // A missing file yields the empty stats object rather than null.
            if (file == null)
            {
                Log.Error(LogTag, "RecoverStats - File named " + workoutId + " could not be found.");
                return stats;
            }

            try
            {
                using (var fileStream = await file.OpenAsync(FileAccess.Read, token))
                using (var reader = new BinaryReader(fileStream))
                {
                    // Reads whole records while bytes remain; with 30 bytes, one 20-byte record is
                    // read, then the type code takes 4 more and ReadDouble finds only 6 left and
                    // throws EndOfStreamException.
                    while (fileStream.Position < fileStream.Length)
                    {
                        var type = reader.ReadInt32();
                        var value = reader.ReadDouble();
                        var timestamp = reader.ReadDouble();
                        stats.RecoverMetricToList((FitnessValue)type, value, timestamp);
                    }
                }
            }
            catch (EndOfStreamException)
            {
                // Records read before the short tail are already in stats and are returned.
                Log.Trace(LogTag, "RecoverStats - Reached the end of the file");
                return stats;
            }
            catch (Exception ex)
            {
                // Any other read error is logged and whatever was recovered so far is still
                // returned.
                Log.Error(LogTag, "RecoverStats - Encountered error reading file " + workoutId + ".", ex);
            }

            return stats;
        }

        public async Task DeleteWorkoutRecoveryFile(string id)
        {
            // Delete the file, if we have an open file handle we need to close it first
            if (File?.Name?.Contains(id) == true)
            {
                // The open handle is released before the delete so the file can be removed.
                CloseGracefully();
                await File.DeleteAsync();
                return;
            }

            if (SaveFolder == null)
            {
                SaveFolder = await GetSaveFolder();
            }

            // Another workout's file is deleted through its own reference, so File keeps tracking
            // the open one.
            var file = await SaveFolder.GetFileAsync(id);
            if (file == null)
            {
                Log.Error(LogTag, "DeleteWorkout - File named " + id + " could not be found.");
                return;
            }

            await file.DeleteAsync();
        }

        public async Task DeleteAllWorkoutRecoveryFiles()
        {
            // The recording stream is closed first because its file is among those deleted.
            CloseGracefully();
            if (SaveFolder == null)
            {
                SaveFolder = await GetSaveFolder();
            }

            var files = await SaveFolder.GetFilesAsync();
            // Deletes run at once; if any fails, WhenAll throws and File is left as it was.
            var tasks = files.Select(file => file.DeleteAsync());
            await Task.WhenAll(tasks);
            // Cleared so DeleteWorkoutRecoveryFile no longer treats a deleted file as the open
            // one.
            File = null;
        }
    }
}
