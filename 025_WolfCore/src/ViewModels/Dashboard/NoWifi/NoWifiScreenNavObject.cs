using Shire.Core.Source.ErrorHandling;

namespace Wolf.Core.ViewModels.Dashboard.NoWifi
{
    /// <summary>
    /// Navigation parameters of the no-wifi screens: the error that sent the user there
    /// (NO_ERROR when none is known).
    /// </summary>
    public class NoWifiScreenNavObject
    {
        public ErrorCode ErrorCode { get; set; } = ErrorCode.NO_ERROR;
    }
}
