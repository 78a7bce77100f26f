/*
 * Asynchronously logs a named FitPro event with a dictionary of properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.FitPro
{
    public interface FenreVioProEventHandler
    {
        Task LogFitProEvent(string eventName, IDictionary<string, object> properties);
    }
}
