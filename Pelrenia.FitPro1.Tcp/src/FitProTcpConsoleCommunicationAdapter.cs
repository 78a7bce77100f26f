/*
 * Derives from FitProCommunicationAdapter and overrides initial setup with an empty body, so setup
 * does nothing.
 */
using Pelrenia.FitPro1.Communication;
using System.Threading.Tasks;

namespace Pelrenia.FitPro1.Tcp
{
    public class FitProTcpConsoleCommunicationAdapter : FitProCommunicationAdapter
    {
        protected override async Task PerformInitialSetup()
        {
            
        }
    }
}
