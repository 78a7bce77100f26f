namespace Shire.Android.Usb.Connection
{
    /// <summary>
    /// USB product ids of the FitPro boards (vendor 8508): the control board, and the same board
    /// once reset into its bootloader.
    /// </summary>
    public enum UsbProductId
    {
        BrainBoard = 2,
        BootLoader = 3
    }
}
