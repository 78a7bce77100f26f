/*
 * Declares hybrid console overrides: an override console with its own console type and software
 * number, and getters that take a default value. It also reads a mock type from web view
 * parameters and has async switches to a non-connected modality or to a mock console, which can
 * optionally disconnect immediately.
 */
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core;

namespace Wolf.Core.Services
{
    public interface IModalityChangeService
    {
        IFitnessConsole HybridConsoleOverride { get; set; }
        string GetOverrideConsoleType(string defaultValue);
        Task<string> GetOverrideSoftwareNumber(string defaultValue);
        MockType GetMockTypeFromWebviewParams(IDictionary<string, string> parameters);
        Task<MockType> ChangeNonConnectedModality(MockType desiredConsoleType);
        Task<MockType> ContinueAndConnectToMockConsole(MockType desiredConsoleType, bool disconnectImmediate = false);
        string HybridSoftwareNumberOverride { get; }
        string HybridConsoleTypeOverride { get; }
    }
}
