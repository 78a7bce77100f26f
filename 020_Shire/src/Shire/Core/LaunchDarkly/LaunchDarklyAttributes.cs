/*
 * Holds a user id and string attribute pairs, fetched per user through the gateway service of the
 * supplied API service.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.LaunchDarkly
{
    public class LaunchDarklyAttributes
        : WebDataObject
    {
        public string UserId { get; set; }

        public Dictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// Awaits the gateway call and returns its result as is.
        /// </summary>
        public static async Task<LaunchDarklyAttributes> GetLaunchDarklyAttributes(IFenrevioApiService api, string userId)
        {
            return await api.GatewayService.GetLaunchDarklyAttributes(userId);
        }
    }
}
