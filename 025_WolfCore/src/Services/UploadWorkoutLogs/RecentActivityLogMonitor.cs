/*
 * Keeps the most recently recorded activity log in memory and persists it under one key in the
 * secure blob cache, so it can be read back after a restart. The constructor starts loading the
 * saved list on the thread pool, and every public method awaits that load before touching the
 * list. A single-slot semaphore then makes adds, reads and removals run one at a time. Each change
 * rewrites the whole list to the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Wolf.Core.Source.Services.UploadWorkoutLogs;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    public class RecentActivityLogMonitor : IRecentActivityLogMonitor
    {
        /// <summary>
        /// With a limit of 1, adding a log pushes out the previous one, so at most the latest log
        /// is kept.
        /// </summary>
        private const int MaxQueuedLogs = 1;
        private const string LogTag = nameof(RecentActivityLogMonitor);
        private static readonly TimeSpan ExpirationTime = TimeSpan.FromDays(365);
        public const string LogsCacheKey = "recentActivityLogs_v2";

        /// <summary>
        /// Stays null until LoadSavedLogs finishes. RemoveLogItem replaces it with a new list
        /// instead of changing it in place.
        /// </summary>
        private List<ActivityLogWithSaveableStats> recentActivityLogs;
        private readonly SemaphoreSlim writeLock;
        private readonly IBlobCacheService blobCacheService;
        /// <summary>
        /// Every public method awaits this task first, so they never see the list while it is still
        /// null.
        /// </summary>
        private readonly Task initialization;

        public RecentActivityLogMonitor(IBlobCacheService blobCacheService)
        {
            this.blobCacheService = blobCacheService;
            this.writeLock = new SemaphoreSlim(1, 1);
            this.initialization = Task.Run(LoadSavedLogs);
        }

        private async Task LoadSavedLogs()
        {
            try
            {
                // Akavache throws KeyNotFoundException when nothing has been saved yet, so that
                // case is silently ignored. Other errors are logged. Both cases fall through to
                // the empty-list fallback below.
                this.recentActivityLogs = await this.blobCacheService.Secure.GetObject<List<ActivityLogWithSaveableStats>>(LogsCacheKey);
            }
            catch (KeyNotFoundException)
            {
            }
            catch(Exception e)
            {
                Log.Error(LogTag, "Caught exception getting recent logs", e);
            }

            if (this.recentActivityLogs == null)
            {
                this.recentActivityLogs = new List<ActivityLogWithSaveableStats>();
            }
        }

        public async Task AddLog(UploadWorkoutLogItem workoutLogItem)
        {
            await this.initialization;
            await this.writeLock.WaitAsync();
            try
            {
                // Overwrites any id the caller set, and the caller's item sees the new id. A
                // caller that still needs the old id must use it before this call.
                workoutLogItem.LogItemId = Guid.NewGuid();
                this.recentActivityLogs.Add(new ActivityLogWithSaveableStats(workoutLogItem.ActivityLog, workoutLogItem.LogItemId));
                // Trims from the front and disposes each evicted ActivityLog. For example, one
                // stored log plus the new one gives a count of 2. The oldest is disposed and
                // removed, leaving 1.
                while (this.recentActivityLogs.Count > MaxQueuedLogs)
                {
                    this.recentActivityLogs[0].ActivityLog.Dispose();
                    this.recentActivityLogs.RemoveAt(0);
                }
         
                // Rewrites the full list with a one-year expiry. If this throws, the in-memory
                // list has already changed, and the error is only logged, never rethrown.
                await this.blobCacheService.Secure.InsertObject(LogsCacheKey, this.recentActivityLogs, ExpirationTime);
            }
            catch (Exception e)
            {
                Log.Error("Api", "Could not add activity log to RecentActivityLogMonitor stack", e);
            }
            finally
            {
                this.writeLock.Release();
            }
        }

        public async Task<ActivityLog> GetLatestLog()
        {
            await this.initialization;
            await this.writeLock.WaitAsync();
            try
            {
                // Returns null when the list is empty.
                var log = this.recentActivityLogs.LastOrDefault();
                return log?.ActivityLog;
            }
            finally
            {
                this.writeLock.Release();
            }
        }

        public async Task RemoveLogItem(Guid logItemId)
        {
            await this.initialization;
            await this.writeLock.WaitAsync();
            try
            {
                // Builds a filtered copy. An unknown id leaves the contents unchanged, but the
                // cache is still rewritten.
                this.recentActivityLogs = this.recentActivityLogs.Where(x => x.LogItemId != logItemId).ToList();
                await this.blobCacheService.Secure.InsertObject(LogsCacheKey, this.recentActivityLogs, ExpirationTime);
            }
            catch (Exception e)
            {
                Log.Error("Api", "Could not remove activity log from RecentActivityLogMonitor stack", e);
            }
            finally
            {
                this.writeLock.Release();
            }
        }
    }
}
