/*
 * Reacts asynchronously when connectivity turns on or off, and is disposable.
 */
using System;
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface IPendingConnectivityCreate : IDisposable
    {
        Task ConnectivityChanged(bool connected);
    }
}
