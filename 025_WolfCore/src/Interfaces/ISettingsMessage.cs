/*
 * Asynchronously shows a message on the settings screen.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Interfaces
{
    public interface ISettingsMessage
    {
        Task ShowSettingsMessage(string message);
    }
}
