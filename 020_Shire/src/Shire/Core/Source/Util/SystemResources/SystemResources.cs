/*
 * Disk-space helpers. An abstract resource base derives free-space percentages from byte counts
 * that the platform supplies, and an extension converts bytes to megabytes. DiskSpaceEvent records
 * storage figures before and, optionally, after a cleanup, and turns them into analytics
 * properties or a compact log string.
 */
using System.Collections.Generic;
using fenreVio.Logger;

namespace Shire.Core.Source.Util.SystemResources
{
    public abstract class SystemResources : ISystemResources
	{
	    public abstract ulong InternalFreeDiskSpace { get; }
	    public abstract ulong InternalTotalDiskSpace { get; }
	    public abstract ulong ExternalFreeDiskSpace { get; }
	    public abstract ulong ExternalTotalDiskSpace { get; }
	    /// <summary>
	    /// The percentage is computed in floating point and then truncated. For example, 30 GB free
	    /// of 64 GB gives 46.875, which is stored as 46.
	    /// </summary>
	    public ulong InternalPercentFreeDiskSpace => (ulong)((InternalFreeDiskSpace * 1.0 / (InternalTotalDiskSpace * 1.0)) * 100);
		public ulong ExternalPercentFreeDiskSpace => (ulong)((ExternalFreeDiskSpace * 1.0 / (ExternalTotalDiskSpace * 1.0)) * 100);
	}

    public static class BytesExtensions
    {
        /// <summary>
        /// Integer division by 1024 twice gives binary megabytes rounded down: 5,000,000 bytes
        /// becomes 4882 and then 4.
        /// </summary>
        public static ulong ToMegaBytes(this ulong bytes)
        {
            return bytes / 1024 / 1024;
        } 
    }

    public class DiskSpaceEvent
    {
        /// <summary>
        /// Analytics property names used by AnalyticsProperties; the post and freed keys appear
        /// only after AddPostCleanupData.
        /// </summary>
        public static class Key
        {
            public const string HasLowStorage = "hasLowStorage";
            public const string CleanupAttempted = "cleanupAttempted";

            public const string PreExternalFreeSpaceMb = "preExternalFreeSpaceMB";
            public const string PostExternalFreeSpaceMb = "postExternalFreeSpaceMB";
            public const string ExternalSpaceFreed = "externalSpaceFreedMB";
            public const string ExternalFreeSpaceExpectedMb = "externalFreeSpaceExpectedMB";
            public const string PreExternalFreePercent = "preExternalFreePercent";
            public const string PostExternalFreePercent = "postExternalFreePercent";
            public const string ExternalPercentFreed = "externalPercentFreed";
            public const string ExternalFreePercentExpected = "externalFreePercentExpected";
            
            public const string PreInternalFreeSpaceMb = "preInternalFreeSpaceMB";
            public const string PostInternalFreeSpaceMb = "postInternalFreeSpaceMB";
            public const string InternalSpaceFreed = "internalSpaceFreedMB";
            public const string InternalFreeSpaceExpectedMb = "internalFreeSpaceExpectedMB";
            public const string PreInternalFreePercent = "preInternalFreePercent";
            public const string PostInternalFreePercent = "postInternalFreePercent";
            public const string InternalPercentFreed = "internalPercentFreed";
            public const string InternalFreePercentExpected = "internalFreePercentExpected";
        }

        /// <summary>
        /// The pre and expected figures are fixed at construction; the post and freed figures stay
        /// zero until AddPostCleanupData fills them.
        /// </summary>
        private readonly bool hasLowStorage;
        private bool cleanupAttempted;
        
        private readonly ulong preExternalFreeSpace;
        private ulong postExternalFreeSpace;
        private readonly ulong externalFreeSpaceExpected;
        private ulong externalBytesFreed;

        private readonly ulong preInternalFreeSpace;
        private ulong postInternalFreeSpace;
        private readonly ulong internalFreeSpaceExpected;
        private ulong internalBytesFreed;
        
        private readonly ulong preExternalFreePercent;
        private ulong postExternalFreePercent;
        private readonly ulong externalFreePercentExpected;
        private ulong externalPercentFreed;

        private readonly ulong preInternalFreePercent;
        private ulong postInternalFreePercent;
        private readonly ulong internalFreePercentExpected;
        private ulong internalPercentFreed;

        /// <summary>
        /// Space arguments are in bytes and are converted to megabytes only on output; percentage
        /// arguments are stored as given. hasLowStorage defaults to true.
        /// </summary>
        public DiskSpaceEvent(ulong externalFreeSpace, ulong externalFreeSpaceExpected, ulong internalFreeSpace, ulong internalFreeSpaceExpected,
            ulong externalFreePercent, ulong externalFreePercentExpected, ulong internalFreePercent, ulong internalFreePercentExpected,
            bool hasLowStorage = true)
        {
            this.preExternalFreeSpace = externalFreeSpace;
            this.externalFreeSpaceExpected = externalFreeSpaceExpected;
            this.preInternalFreeSpace = internalFreeSpace;
            this.internalFreeSpaceExpected = internalFreeSpaceExpected;
            
            this.preExternalFreePercent = externalFreePercent;
            this.externalFreePercentExpected = externalFreePercentExpected;
            this.preInternalFreePercent = internalFreePercent;
            this.internalFreePercentExpected = internalFreePercentExpected;
            
            this.hasLowStorage = hasLowStorage;
        }

        /// <summary>
        /// Can be called more than once; each call overwrites the post figures and recomputes the
        /// freed amounts against the same pre figures.
        /// </summary>
        public void AddPostCleanupData(ulong externalFreeSpace, ulong internalFreeSpace, ulong externalFreePercent, ulong internalFreePercent)
        {
            cleanupAttempted = true;

            postExternalFreeSpace = externalFreeSpace;
            // Unsigned values: if free space shrank, zero is recorded as the amount freed.
            externalBytesFreed = postExternalFreeSpace > preExternalFreeSpace ? postExternalFreeSpace - preExternalFreeSpace : 0;
            postInternalFreeSpace = internalFreeSpace;
            internalBytesFreed = postInternalFreeSpace > preInternalFreeSpace ? postInternalFreeSpace - preInternalFreeSpace : 0;
            
            postExternalFreePercent = externalFreePercent;
            // Percentages follow the same rule: 12% before and 20% after records 8 points freed,
            // while 20% before and 12% after records 0.
            externalPercentFreed = postExternalFreePercent > preExternalFreePercent ? postExternalFreePercent - preExternalFreePercent : 0;
            postInternalFreePercent = internalFreePercent;
            internalPercentFreed = postInternalFreePercent > preInternalFreePercent ? postInternalFreePercent - preInternalFreePercent : 0;
        }

        /// <summary>
        /// Always includes the pre and expected values, with byte counts shown as whole megabytes:
        /// ten entries before any post-cleanup data.
        /// </summary>
        public IDictionary<string, object> AnalyticsProperties()
        {
            var props = new Dictionary<string, object>
            {
                { Key.HasLowStorage, hasLowStorage },
                { Key.CleanupAttempted, cleanupAttempted },

                { Key.PreExternalFreeSpaceMb, preExternalFreeSpace.ToMegaBytes() },
                { Key.ExternalFreeSpaceExpectedMb, externalFreeSpaceExpected.ToMegaBytes() },
                
                { Key.PreExternalFreePercent, preExternalFreePercent },
                { Key.ExternalFreePercentExpected, externalFreePercentExpected },
                
                { Key.PreInternalFreeSpaceMb, preInternalFreeSpace.ToMegaBytes() },
                { Key.InternalFreeSpaceExpectedMb, internalFreeSpaceExpected.ToMegaBytes() },
                
                { Key.PreInternalFreePercent, preInternalFreePercent },
                { Key.InternalFreePercentExpected, internalFreePercentExpected },
            };

            // The post and freed values are added only once a cleanup has been recorded, which
            // brings the total to eighteen entries; before that, their zero defaults are never
            // emitted.
            if (cleanupAttempted)
            {
                props.Add(Key.PostExternalFreeSpaceMb, postExternalFreeSpace.ToMegaBytes());
                props.Add(Key.ExternalSpaceFreed, externalBytesFreed.ToMegaBytes());

                props.Add(Key.PostExternalFreePercent, postExternalFreePercent);
                props.Add(Key.ExternalPercentFreed, externalPercentFreed);

                props.Add(Key.PostInternalFreeSpaceMb, postInternalFreeSpace.ToMegaBytes());
                props.Add(Key.InternalSpaceFreed, internalBytesFreed.ToMegaBytes());
                
                props.Add(Key.PostInternalFreePercent, postInternalFreePercent);
                props.Add(Key.InternalPercentFreed, internalPercentFreed);
            }

            return props;
        }

        /// <summary>
        /// Shows only the pre-cleanup figures: "a:" labels the pre value and "e:" the expected one.
        /// For example, [External:(a:500mb,e:1024mb)(a:10%,e:20%)][Internal:(…)].
        /// </summary>
        public override string ToString()
        {
            var preExternalFreeMb = $"a:{preExternalFreeSpace.ToMegaBytes()}mb,e:{externalFreeSpaceExpected.ToMegaBytes()}mb";
            var preExternalFreePercentString = $"a:{preExternalFreePercent}%,e:{externalFreePercentExpected}%";
            var externalString = "External:(" + preExternalFreeMb + ")(" + preExternalFreePercentString + ")";
            
            var preInternalFreeMb = $"a:{preInternalFreeSpace.ToMegaBytes()}mb,e:{internalFreeSpaceExpected.ToMegaBytes()}mb";
            var preInternalFreePercentString = $"a:{preInternalFreePercent}%,e:{internalFreePercentExpected}%";
            var internalString = "Internal:(" + preInternalFreeMb + ")(" + preInternalFreePercentString + ")";

            return "[" + externalString + "][" + internalString + "]";
        }
    }
}
