using fenreVio.Logger;

namespace Wolf.Core.Services
{
    /// <summary>
    /// A club console's idle logout, turned off while a guest works out, a request runs or a console dialog is up,
    /// and back on after: this build has no idle logout to pause, so the service only logs what it is told.
    /// </summary>
    public class IdleLogoutService : IIdleLogoutService
    {
        public void SetActive(bool active) => Log.Trace("IdleLogout", $"Idle logout {(active ? "on" : "off")}");
    }
}
