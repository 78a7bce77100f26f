/*
 * Update checking with a settable interval between checks. It shows the update dialog when needed
 * and lists saved pair keys with their software numbers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IDormantUpdateChecker : IDisposable
    {
        TimeSpan TimeBetweenUpdateChecks { get; set; }
        bool UpdateCheckCompletedWorkout { get; set; }
        void ShowUpdateDialogIfNeeded();
        Task<List<Tuple<string, int>>> GetSavedPairKeysAndSoftwareNumbers();
    }
}
