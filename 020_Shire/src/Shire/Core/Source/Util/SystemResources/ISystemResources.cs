/*
 * Reports free disk space for internal and external storage, both as amounts and as percentages.
 */
namespace Shire.Core.Source.Util.SystemResources
{
    public interface ISystemResources
    {
        ulong InternalFreeDiskSpace { get; }
        ulong InternalPercentFreeDiskSpace { get; }
        ulong ExternalFreeDiskSpace { get; }
        ulong ExternalPercentFreeDiskSpace { get; }
    }
}
