namespace Shire.Core.Api.CyberSource.Request
{
    /// <summary>
    /// One part of a single-transaction request (no member of it is read yet).
    /// </summary>
    public class RequestResultPair
    {
    }
}
