/*
 * Holds the television address and three closed-caption switches, each setter storing the value
 * and then calling the base Flush. CreateAsync loads a kept copy from the secure cache and hands
 * it the two cache services that a deserialized copy does not receive through the constructor.
 */
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using Wolf.Core.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The console's television settings, persisted under "television-settings" as WebviewSettings is. No default
    /// television address is known, so a reset leaves none. CreateAsync reads back what was kept.
    /// </summary>
    public class TelevisionSettings : PersistentSettings, ITelevisionSettings
    {
        /// <summary>
        /// The same key serves as the base's Key and as the read in CreateAsync.
        /// </summary>
        private const string CacheKey = "television-settings";
        protected override string Key => CacheKey;
        private string _televisionUrl;
        private bool _showTvClosedCaptions;
        private bool _clubDefaultTvClosedCaptions;
        private bool _guestTvClosedCaptions;

        public TelevisionSettings(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
            : base(blobCacheService, blobCacheFileManager)
        {
        }

        /// <summary>The settings kept in the secure cache (new ones when none are kept), as ClosedCaptionsSettings loads its own.</summary>
        public static async Task<TelevisionSettings> CreateAsync(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
        {
            try
            {
                var settings = await blobCacheService.Secure.GetObject<TelevisionSettings>(CacheKey).FirstAsync().ToTask().ConfigureAwait(false);
                // Give the loaded object the same services a constructed one gets.
                settings.BlobCacheService = blobCacheService;
                settings.BlobCacheFileManager = blobCacheFileManager;
                return settings;
            }
            catch (System.Exception)
            {
                // Any failure of the read, including no kept entry, gives fresh settings: a null
                // address and all three switches false.
                return new TelevisionSettings(blobCacheService, blobCacheFileManager);
            }
        }

        public string TelevisionUrl
        {
            get => _televisionUrl;
            // Flushes even when the new value equals the old one.
            set { _televisionUrl = value; Flush(); }
        }

        /// <summary>
        /// Goes through the setter, so the cleared address is flushed too; always returns null.
        /// </summary>
        public string ResetTelevisionUrl()
        {
            TelevisionUrl = null;
            return TelevisionUrl;
        }

        public bool ShowTvClosedCaptions
        {
            get => _showTvClosedCaptions;
            set { _showTvClosedCaptions = value; Flush(); }
        }

        public void ResetShowTvClosedCaptions() => ShowTvClosedCaptions = false;

        public bool ClubDefaultTvClosedCaptions
        {
            get => _clubDefaultTvClosedCaptions;
            set { _clubDefaultTvClosedCaptions = value; Flush(); }
        }

        public bool GuestTvClosedCaptions
        {
            get => _guestTvClosedCaptions;
            set { _guestTvClosedCaptions = value; Flush(); }
        }
    }
}
