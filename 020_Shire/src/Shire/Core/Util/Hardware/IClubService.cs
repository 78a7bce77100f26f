/*
 * Reports whether the console currently in use is a club console.
 */
namespace Shire.Core.Util.Hardware
{
    public interface IClubService
    {
        bool IsCurrentConsoleClub { get; }
    }
}
