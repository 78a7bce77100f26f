using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.FitPro2.Core.DataObjects;
using Pelrenia.FitPro2.Core.Features;

namespace Pelrenia.FitPro2.Core
{
    /// <summary>
    /// A FitPro2 console: its features decide what it can do.
    /// </summary>
    public interface FenreVioPro2Console : IFitnessConsole
    {
        bool FeatureIdSupported(FeatureId featureId);
    }

    /// <summary>
    /// The latest values of a FitPro2 console, set feature by feature.
    /// </summary>
    internal interface FenreVioPro2ConsoleBasicInfo : IConsoleBasicInfo
    {
        DeviceType DeviceType { get; }
    }
}
