namespace Wolf.Core.ViewModels.InWorkout
{
    using System;

    /// <summary>
    /// Powers of two, so the modes can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum ToggleButtonMode
    {
        OpenFabBar = 1,
        CloseFabBar = 2,
        CloseHud = 4,

        /// <summary>
        /// The opening and closing states start at 8 so they never collide with the three action
        /// bits.
        /// </summary>
        IsOpeningFabBar = 8, // not Fab Bar, but everything behind
        IsClosing = 16, // the elements
        IsOpeningHud = 32
    }
}
