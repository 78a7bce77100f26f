/*
 * Platform service that shows a message string in a snackbar.
 */
namespace Wolf.Core
{
    public interface ISnackbarService
    {
        void Show(string message);
    }
}
