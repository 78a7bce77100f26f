namespace Wolf.Core.Services
{
    /// <summary>
    /// Touched records user activity; analytics reads IsScreenSaverVisible to filter start events.
    /// </summary>
    public interface IScreenSaverHandler
    {
        bool IsScreenSaverVisible { get; }
        void Touched();
    }
}
