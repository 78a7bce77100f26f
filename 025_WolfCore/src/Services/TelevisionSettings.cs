using System.Threading.Tasks;
using fenreVio.Api.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The television settings, kept in the blob cache under the interface name. Create through
    /// CreateAsync so stored values are loaded first. The url resets to none.
    /// </summary>
    public sealed class TelevisionSettings : ITelevisionSettings
    {
        private readonly IBlobCacheService cacheService;

        private string _televisionUrl;
        private bool _showTvClosedCaptions;
        private bool _clubDefaultTvClosedCaptions;
        private bool _guestTvClosedCaptions;

        private TelevisionSettings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        private async Task<ITelevisionSettings> InitializeAsync()
        {
            _televisionUrl = await cacheService.GetFromCache<string>(nameof(_televisionUrl), nameof(ITelevisionSettings), "", false);
            _showTvClosedCaptions = await cacheService.GetFromCache<bool>(nameof(_showTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            _clubDefaultTvClosedCaptions = await cacheService.GetFromCache<bool>(nameof(_clubDefaultTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            _guestTvClosedCaptions = await cacheService.GetFromCache<bool>(nameof(_guestTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            return this;
        }

        public static Task<ITelevisionSettings> CreateAsync(IBlobCacheService cacheService)
            => new TelevisionSettings(cacheService).InitializeAsync();

        public string TelevisionUrl
        {
            get => _televisionUrl;
            set
            {
                _televisionUrl = value;
                cacheService.Flush(_televisionUrl, nameof(_televisionUrl), nameof(ITelevisionSettings), "", false);
            }
        }

        public string ResetTelevisionUrl()
        {
            TelevisionUrl = null;
            return TelevisionUrl;
        }

        public bool ShowTvClosedCaptions
        {
            get => _showTvClosedCaptions;
            set
            {
                _showTvClosedCaptions = value;
                cacheService.Flush(_showTvClosedCaptions, nameof(_showTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            }
        }

        public void ResetShowTvClosedCaptions() => ShowTvClosedCaptions = false;

        public bool ClubDefaultTvClosedCaptions
        {
            get => _clubDefaultTvClosedCaptions;
            set
            {
                _clubDefaultTvClosedCaptions = value;
                cacheService.Flush(_clubDefaultTvClosedCaptions, nameof(_clubDefaultTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            }
        }

        public bool GuestTvClosedCaptions
        {
            get => _guestTvClosedCaptions;
            set
            {
                _guestTvClosedCaptions = value;
                cacheService.Flush(_guestTvClosedCaptions, nameof(_guestTvClosedCaptions), nameof(ITelevisionSettings), "", false);
            }
        }
    }
}
