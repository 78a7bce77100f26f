/*
 * Declares a view model that refreshes itself from a string-keyed argument dictionary.
 */
using System.Collections.Generic;

namespace Wolf.Core.Interfaces
{
    public interface IRefreshableViewModel
    {
        void RefreshView(IDictionary<string, string> args);
    }
}
