/*
 * Runs a transaction given as an XML document and returns the parsed reply; sendToProduction
 * defaults to true.
 */
using Shire.Core.Api.CyberSource.Reply;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Shire.Core.Api.CyberSource.Service
{
    public interface ITransactionRunner
    {
        Task<ReplyResponse> RunTransaction(XDocument request, bool sendToProduction = true);
    }
}
