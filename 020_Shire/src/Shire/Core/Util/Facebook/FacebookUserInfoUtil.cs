/*
 * Fills a user record with id, email, gender, names and birthday from a Graph API profile lookup
 * keyed by the user's Facebook value. It changes the passed object and returns that same instance.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.Api.Facebook;
using System;
using System.Threading.Tasks;

namespace Shire.Core.Util.Facebook
{
    public static class FacebookUserInfoUtil
    {
        public static async Task<User> PopulateInfoFromFacebook(IFacebookGraphAPI facebookApi, User user)
        {
            if (String.IsNullOrEmpty(user.Facebook))
            {
                // An empty Facebook value is rejected before any API call.
                throw new ArgumentNullException("Facebook");
            }

            var userInfo = await facebookApi.GetBasicProfileInfo(user.Facebook);

            // A null profile leaves the user untouched.
            if (userInfo == null) return user;

            user.FacebookId = userInfo.Id;
            // Missing text fields become empty strings, but gender stays null when absent.
            user.Email = userInfo.Email ?? String.Empty;
            user.Gender = userInfo.Gender ?? null;
            user.Firstname = userInfo.FirstName ?? String.Empty;
            user.Lastname = userInfo.LastName ?? String.Empty;
            
            // A blank birthday keeps the existing value; DateTime.Parse uses the current culture
            // and throws on text it cannot parse.
            if (!String.IsNullOrWhiteSpace(userInfo.Birthday))
            {
                user.Birthday = DateTime.Parse(userInfo.Birthday);
            }

            return user;
        }
    }
}
