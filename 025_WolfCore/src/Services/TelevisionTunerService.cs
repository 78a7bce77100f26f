using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Api.Tuner;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The tuner is reached at the television url of the settings; with none set, or one the
    /// tuner api cannot be made for, the tuner is not available.
    /// </summary>
    public class TelevisionTunerService : ITelevisionTunerService
    {
        private const string Tag = nameof(TelevisionTunerService);

        private readonly ITelevisionSettings televisionSettings;
        private ITunerApi tunerApi;
        private string url;

        /// <summary>Looks at the settings' address each time: one typed in the secret settings counts at once.</summary>
        public bool? IsAvailable
        {
            get
            {
                if (url != televisionSettings.TelevisionUrl)
                    UpdateUrl();
                return tunerApi != null;
            }
        }

        public Task IsAvailableCheck { get; private set; }

        public TelevisionTunerService(ITelevisionSettings televisionSettings)
        {
            this.televisionSettings = televisionSettings;
            UpdateUrl();
        }

        public void UpdateUrl()
        {
            url = televisionSettings.TelevisionUrl;
            tunerApi = string.IsNullOrEmpty(url) ? null : TunerApiService.Factory(url);
            IsAvailableCheck = Task.CompletedTask;
        }

        public async Task<Response> AwaitAndLogResponse(Func<ITunerApi, Task<Response>> func, string methodName)
        {
            await IsAvailableCheck.ConfigureAwait(false);
            if (IsAvailable != true)
            {
                Log.Warn(Tag, $"{methodName}: the tuner is not available");
                return null;
            }

            var response = await func(tunerApi).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(response?.Error))
                Log.Warn(Tag, $"{methodName}: {response.Error}");
            else
                Log.Info(Tag, $"{methodName}: ok");
            return response;
        }

        public async Task<string> GetStreamUri()
        {
            await IsAvailableCheck.ConfigureAwait(false);
            return IsAvailable == true ? url : null;
        }
    }
}
