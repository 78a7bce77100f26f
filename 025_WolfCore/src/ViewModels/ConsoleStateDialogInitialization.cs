/*
 * Holds the flag the console-state dialog reads to decide whether dismiss is shown.
 */
namespace Wolf.Core.ViewModels
{
	public class ConsoleStateDialogInitialization
	{
		public ConsoleStateDialogInitialization(bool displayDismiss)
		{
			DisplayDismiss = displayDismiss;
		}

		public bool DisplayDismiss { get; private set; }
	}
}
