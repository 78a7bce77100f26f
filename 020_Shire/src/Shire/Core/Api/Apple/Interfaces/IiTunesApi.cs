using Refit;
using Shire.Core.Api.Apple.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Api.Apple.Interfaces
{
    /// <summary>
    /// Interface for the iTunes store API interface.
    /// </summary>
    public interface IiTunesApi
    {
        /// <summary>
        /// Verifies the receipt for an in-app purchase.
        /// </summary>
        /// <returns>The receipt async.</returns>
        /// <param name="valObject">Validation object.</param>
        [Post("/verifyReceipt")]
        Task<ValidationResponse> ValidateReceipt([Body]ValidationRequest valObject);
    }

    /// <summary>
    /// Uses the same path as the base, and the new declaration gives it its own Refit client. The
    /// client's base address decides which receipt endpoint is called.
    /// </summary>
    public interface IiTunesSandboxApi : IiTunesApi
    {
        [Post("/verifyReceipt")]
        new Task<ValidationResponse> ValidateReceipt([Body]ValidationRequest valObject);
    }    
}
