using System.Windows.Input;

namespace fenreVio.Extensions
{
	public static class CommandExtensions
	{
		/// <summary>
		/// Executes the command only when it is there and can execute with the parameter.
		/// </summary>
		public static void SafeExecute(this ICommand command, object parameter = null)
		{
			if (command != null && command.CanExecute(parameter))
			{
				command.Execute(parameter);
			}
		}
	}
}
