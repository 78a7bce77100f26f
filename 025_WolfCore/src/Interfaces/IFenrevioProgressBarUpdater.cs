/*
 * A progress bar that sets up and redraws tick marks and takes progress values, with a separate
 * forced update.
 */
namespace Wolf.Core.Interfaces
{
    public interface IFenrevioProgressBarUpdater
    {
        void UpdateTickUi();
        void InitTicks();
        void UpdateProgress(double value);
        void ForceUpdateProgress(double progress);
    }
}
