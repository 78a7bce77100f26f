using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Watches the current console's demo (safety) key and shows the safety-key dialog when it is put in or
    /// pulled out; registered once at the final setup step.
    /// </summary>
    public interface ISafetyKeyHandler
    {
        bool InWorkout { get; set; }

        void ConsoleChanged();

        void DmkToggled(StateChange change);
    }
}
