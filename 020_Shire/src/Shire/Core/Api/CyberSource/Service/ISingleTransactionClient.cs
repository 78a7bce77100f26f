/*
 * Contract for sending one CyberSource transaction, built from request pairs, and getting its
 * reply back as a dictionary.
 */
using System.Collections.Generic;
using Shire.Core.Api.CyberSource.Reply;
using Shire.Core.Api.CyberSource.Request;
using System.Threading.Tasks;

namespace Shire.Core.Api.CyberSource.Service
{
    /// <summary>
    /// sendToProduction defaults to true, so a caller must pass false explicitly to change it.
    /// </summary>
    public interface ISingleTransactionClient
    {
        /// <summary>
        /// Process a transaction
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<ReplyDictionary> PerformSingleTransaction(IEnumerable<RequestResultPair> request, bool sendToProduction = true);
    }
}
