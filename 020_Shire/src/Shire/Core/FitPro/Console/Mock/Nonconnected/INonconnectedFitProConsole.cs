/*
 * A console not connected to equipment, which reports the MockType it runs as.
 */
using Pelrenia.Core.Connection;
using Shire.Core.Ble.Connection.Mocks;

namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    public interface INonconnectedFitProConsole : FenreVioProConsole
    {
        MockType MockType { get; }
    }
}
