/*
 * Error message plus flags that tell subscribers whether to force a logout and whether to show a
 * dialog.
 */
namespace Shire.Core.Services
{
    public class GlobalError
    {
        public GlobalError(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public bool ForceLogout { get; set; }
        public bool ShowDialog { get; set; }
    }
}
