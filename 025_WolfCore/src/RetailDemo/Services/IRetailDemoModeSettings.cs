/*
 * Declares a disposable flag that records whether the RDM deletion dialog has been shown.
 */
using System;

namespace Wolf.Core.RetailDemo.Services
{
    public interface IRetailDemoModeSettings : IDisposable
    {
        bool HasDisplayedRdmDeletionDialog { get; set; }
    }
}
