using fenreVio.Api.Util;
using Wolf.Core.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The console's television settings, persisted under "television-settings" as WebviewSettings is. No default
    /// television address is known, so a reset leaves none.
    /// </summary>
    public class TelevisionSettings : PersistentSettings, ITelevisionSettings
    {
        protected override string Key => "television-settings";
        private string _televisionUrl;
        private bool _showTvClosedCaptions;
        private bool _clubDefaultTvClosedCaptions;
        private bool _guestTvClosedCaptions;

        public TelevisionSettings(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
            : base(blobCacheService, blobCacheFileManager)
        {
        }

        public string TelevisionUrl
        {
            get => _televisionUrl;
            set { _televisionUrl = value; Flush(); }
        }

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
