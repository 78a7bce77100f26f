namespace Wolf.Core.Services
{
    /// <summary>
    /// Touched records user activity; analytics reads IsScreenSaverVisible to filter start events.
    /// </summary>
    public interface IScreenSaverHandler
    {
        bool IsScreenSaverVisible { get; }
        /// <summary>
        /// Each change of IsScreenSaverVisible.
        /// </summary>
        System.IObservable<bool> WhenIsScreenSaverVisibleChanged { get; }
        void Touched();
    }
}
