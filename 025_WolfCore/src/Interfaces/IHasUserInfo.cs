/*
 * Anything that exposes the current fenreVio User.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Interfaces
{
    public interface IHasUserInfo
    {
        User CurrentUser { get; }
    }
}
