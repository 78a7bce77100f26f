/*
 * Carries a single console StateChange as event data, used by TouchMonitor's ConsoleStateChanged
 * event.
 */
using System;
using Pelrenia.Core;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services
{
    public class StateChangeEventArgs : EventArgs
    {
        public StateChange StateChange { get; set; }

        public StateChangeEventArgs(StateChange stateChange)
        {
            StateChange = stateChange;
        }
    }
}
