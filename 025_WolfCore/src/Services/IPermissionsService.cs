/*
 * Declares a check on an array of permission types, and a mapping of them to strings.
 */
namespace Wolf.Core.Services
{
    public interface IPermissionsService
    {
        bool HasPermissions(PermissionType[] permissions);
        string[] GetStrings(PermissionType[] permissions);
    }
}
