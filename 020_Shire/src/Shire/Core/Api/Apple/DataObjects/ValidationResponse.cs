namespace Shire.Core.Api.Apple.DataObjects
{
    /// <summary>
    /// The store's answer to a receipt validation (no field of it is read yet).
    /// </summary>
    public class ValidationResponse
    {
    }
}
