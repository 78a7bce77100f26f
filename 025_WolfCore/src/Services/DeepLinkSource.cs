/*
 * Where a deep link came from; Unknown is the default zero value.
 */
namespace Wolf.Core.Services
{
    public enum DeepLinkSource
    {
        Unknown,
        Notification
    }
}
