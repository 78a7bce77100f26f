/*
 * Event data that carries one console state value, set once when constructed.
 */
using System;
using Pelrenia.Core.Console;

namespace Wolf.Core.ViewModels.InWorkout
{
	public class ConsoleStateEventArgs : EventArgs
	{
		public ConsoleState ConsoleState { get; private set; }

		public ConsoleStateEventArgs(ConsoleState state)
		{
			ConsoleState = state;
		}
	}
}
