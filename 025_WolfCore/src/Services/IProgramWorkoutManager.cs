/*
 * Looks up program data by name.
 */
namespace Wolf.Core.Services
{
    public interface IProgramWorkoutManager
    {
        ProgramData ProgramForName(string name);
    }
}
