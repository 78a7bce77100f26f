/*
 * Keeps persistent webview options under a fixed key in the secure blob cache. Three flags are
 * saved when they are set. The reload flags are ignored by JSON and live only in memory.
 * CreateAsync restores the saved settings and attaches the cache services to the loaded object.
 */
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Newtonsoft.Json;
namespace Wolf.Core.Source.Services.Webview
{
    public class WebviewSettings : PersistentSettings, IWebviewSettings
    {
        private const string webviewSettingsCacheKey = "webview-settings";
        protected override string Key => webviewSettingsCacheKey;
        private bool _isWebviewVerboseMode;
        private bool _ignoreOutdatedWebviewEngine;
        private bool _isWebviewCacheDisabled;

        /// <summary>
        /// Starts true on every new or loaded instance, because it is never stored.
        /// </summary>
        [JsonIgnore]
        public bool ReloadStatData { get; set; } = true;

        public WebviewSettings(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
            : base(blobCacheService, blobCacheFileManager)
        {
        }

        /// <summary>The settings kept in the secure cache (new ones when none are kept), as TelevisionSettings loads its own.</summary>
        public static async Task<WebviewSettings> CreateAsync(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
        {
            try
            {
                // Takes the first cached value, and ConfigureAwait(false) lets the rest continue
                // off the caller's context.
                var settings = await blobCacheService.Secure.GetObject<WebviewSettings>(webviewSettingsCacheKey).FirstAsync().ToTask().ConfigureAwait(false);
                settings.BlobCacheService = blobCacheService;
                settings.BlobCacheFileManager = blobCacheFileManager;
                return settings;
            }
            catch (System.Exception)
            {
                // Any failure, such as no stored entry, yields fresh defaults instead of an
                // exception.
                return new WebviewSettings(blobCacheService, blobCacheFileManager);
            }
        }

        public bool IsWebviewVerboseMode
        {
            get => _isWebviewVerboseMode;
            set
            {
                // Flushes only on an actual change, so setting the same value writes nothing.
                if (IsWebviewVerboseMode != value)
                {
                    _isWebviewVerboseMode = value;
                    Flush();
                }
            }
        }

        public bool IgnoreOutdatedWebviewEngine
        {
            get => _ignoreOutdatedWebviewEngine;
            set
            {
                // Unlike the other two stored flags, this one flushes on every set, even when the
                // value is unchanged.
                _ignoreOutdatedWebviewEngine = value;
                Flush();
            }
        }

        public bool IsWebviewCacheDisabled
        {
            get => _isWebviewCacheDisabled;
            set
            {
                if (IsWebviewCacheDisabled != value)
                {
                    _isWebviewCacheDisabled = value;
                    Flush();
                }
            }
        }

        /// <summary>
        /// The reload flags default to false and are never persisted.
        /// </summary>
        [JsonIgnore]
        public bool ReloadFeedData { get; set; }

        [JsonIgnore]
        public bool ReloadLibraryData { get; set; }

        [JsonIgnore]
        public bool ReloadDashboard { get; set; }
    }
}
