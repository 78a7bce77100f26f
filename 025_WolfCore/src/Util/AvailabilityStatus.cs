/*
 * Lists load outcomes; Available is the zero default value.
 */
namespace Wolf.Core.Util
{
    public enum AvailabilityStatus
    {
        Available,
        Error,
        Loading,
        Unavailable
    }
}
