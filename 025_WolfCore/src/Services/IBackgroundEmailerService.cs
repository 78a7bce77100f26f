/*
 * Declares sending one email with credentials, a recipient, a subject and a body.
 */
namespace Wolf.Core.Services
{
    public interface IBackgroundEmailerService
    {
        void SendEmail(EmailCredentials credentials, EmailRecipient recipient, string subject, string body);
    }
}
