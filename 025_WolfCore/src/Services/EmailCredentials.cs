namespace Wolf.Core.Services
{
    /// <summary>
    /// The account a background email is sent from (IBackgroundEmailerService.SendEmail); no part
    /// implements the emailer, so nothing reads its fields yet.
    /// </summary>
    public class EmailCredentials
    {
    }
}
