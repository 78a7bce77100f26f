/*
 * Holds one snapshot of app state: the current view model name, three memory figures, the machine
 * type and whether the shutdown was expected. The constructor fills all six properties in argument
 * order, and every property stays settable afterwards.
 */
using System.Reactive.Linq;
using fenreVio.Logger;
using Newtonsoft.Json;
using Shire.Core.Extensions;
using Shire.Core.ShireMvx;
using Shire.Core.Util;

namespace Shire.Core.Services
{
    public class LastGoodStateReporterInfo
    {
        public string CurrentViewModel { get; set; }
        public long TotalMemory { get; set; }
        public long AvailableMemory { get; set; }
        public long LowMemoryThreshold { get; set; }
        public string MachineType { get; set; }
        public bool ExpectedShutdown { get; set; }

        public LastGoodStateReporterInfo(string currentViewModel, long totalMemory, long availableMemory, long lowMemoryThreshold, string machineType, bool expectedShutdown)
        {
            CurrentViewModel = currentViewModel;
            TotalMemory = totalMemory;
            AvailableMemory = availableMemory;
            LowMemoryThreshold = lowMemoryThreshold;
            MachineType = machineType;
            ExpectedShutdown = expectedShutdown;
        }
    }
}
