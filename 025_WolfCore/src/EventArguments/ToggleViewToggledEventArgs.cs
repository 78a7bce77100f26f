using System;

namespace Wolf.Core.EventArguments
{
    /// <summary>
    /// Event args telling user of the toggle state change
    /// </summary>
    public class ToggleViewToggledEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates that the toggle is on or not.
        /// </summary>
        public bool On { get; private set; }

        /// <summary>
        /// true if the user toggled the control, false if the toggle was changed by something else.
        /// </summary>
        public bool ToggledByUserTap { get; private set; }

        /// <summary>
        /// Both values are fixed at construction.
        /// </summary>
        public ToggleViewToggledEventArgs(bool on, bool byUserTap)
        {
            On = on;
            ToggledByUserTap = byUserTap;
        }
    }
}
