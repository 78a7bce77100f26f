/*
 * Something that can show a text message to the user.
 */
namespace Wolf.Core.Interfaces
{
    public interface IDisplayMessageToUser
    {
        void DisplayMessageToUser(string msg);
    }
}
