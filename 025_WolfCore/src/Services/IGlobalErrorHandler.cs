namespace Wolf.Core.Services
{
    /// <summary>
    /// Reacts to the global errors the app reports (log, dialog, forced logout).
    /// </summary>
    public interface IGlobalErrorHandler
    {
    }
}
