/*
 * Looks up Android firmware update records from the API. Each static method wraps a single service
 * call in DefaultPolicy.ExecuteAsync and returns its result unchanged, with no caching. Get uses
 * api.Service, while the other three go through the gateway services.
 */
using System;
using System.Threading.Tasks;

using fenreVio.Api.Exceptions;
using fenreVio.Api.Gateway;

namespace fenreVio.Api.DataObjects
{
   public class AndroidFirmwareUpdate : WebDataObject
   {
      public string Name { get; set; }
      public string BaseVersion { get; set; }
      public string NewVersion { get; set; }
      public string Url { get; set; }
      public string Version { get; set; }
      public string UpdateVersion { get; set; }

      public static async Task<AndroidFirmwareUpdate> Get(IFenrevioApiService api, string version)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.Service.GetAndroidFirmwareUpdate(version);
         });

         return ret;
      }

      public static async Task<AndroidFirmwareUpdate> GetAndroidUpdate(IFenrevioApiService api, string id)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.GatewayService.GatewayGetAndroidUpdates(id);
         });

         return ret;
      }

      /// <summary>
      /// The gateway client is resolved by interface through GetGatewayService rather than the
      /// default GatewayService, and the server picks the update from userKey and baseVersion.
      /// </summary>
      public static async Task<AndroidFirmwareUpdate> DetermineAndroidUpdate(IFenrevioApiService api, string userKey, string baseVersion)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.GetGatewayService<IJalneRexUpdatesApi>().GatewayDetermineAndroidUpdates(userKey, baseVersion);
         });

         return ret;
      }

      public static async Task<System.Collections.Generic.List<AndroidFirmwareUpdate>> ListAndroidUpdates(IFenrevioApiService api)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.GatewayService.GatewayListAndroidUpdates();
         });

         return ret;
      }
   }
}
