namespace Wolf.Core.Services
{
    /// <summary>
    /// Who a background email goes to (IBackgroundEmailerService.SendEmail); no part implements
    /// the emailer, so nothing reads its fields yet.
    /// </summary>
    public class EmailRecipient
    {
    }
}
