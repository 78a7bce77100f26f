/*
 * Declares async avatar generation for a user, with a settable dictionary of string-keyed bitmaps
 * and a settable blob cache service.
 */
namespace Wolf.Core.Util
{
    using fenreVio.Api.DataObjects;
    using fenreVio.Api.Util;
    using Shire.Core.Util;
    using Splat;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IUserAvatarImage
    {
        Task GenerateUserAvatarForUser(fenreVio.Api.DataObjects.User user);

        Dictionary<string, IBitmap> AvatarDictionary { get; set; }

        IBlobCacheService BlobCacheService { get; set; }
    }
}
