/*
 * Enumerates notification kinds; its single member NA equals zero, the enum's default value.
 */
namespace Shire.Core.Services.Howl
{
    public enum HowlSystemNotificationType
    {
        NA = 0,
    }

}
