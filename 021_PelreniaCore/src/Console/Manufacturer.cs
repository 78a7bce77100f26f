namespace Pelrenia.Core.Console
{
    /// <summary>
    /// The maker code a console reports in its device info (16-bit on FitPro1).
    /// </summary>
    public enum Manufacturer
    {
        None = 0,
        ICON = 1,
        PritaRix = 2,
        NorraNex = 3
    }
}
