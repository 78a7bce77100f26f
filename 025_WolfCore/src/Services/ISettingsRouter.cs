/*
 * Declares settings reads and writes, most of which take a club owner flag. They cover metric
 * units, pause minutes and TV closed captions, plus an async read of weight in kilograms.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface ISettingsRouter
    {
        Task<bool> GetIsMetric(bool clubOwnerSettings = false);
        int GetPauseTimeMinutes();
        void SetPauseTimeMinutes(int value, bool clubOwnerSettings = false);
        bool GetShowTvClosedCaptions(bool clubOwnerSettings = false);
        void SetShowTvClosedCaptions(bool value, bool clubOwnerSettings = false);
        Task<double> GetWeightKgs();
    }
}
