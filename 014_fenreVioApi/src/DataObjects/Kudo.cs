/*
 * Wraps the kudo calls for one entity: Get, Create and Delete each turn an Entities value into its
 * EnumMember string, such as "activity_logs", and pass it with the entity id to the API service
 * inside DefaultPolicy. The Kudo that comes back names its related model with the singular
 * RelatedModels values, read from JSON through StringEnumConverter.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using fenreVio.Extensions;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class Kudo : WebDataObject
    {
        /// <summary>
        /// Plural names used as the entity string in the service calls; RelatedModels holds the
        /// singular names found in a returned Kudo.
        /// </summary>
        public enum Entities
        {
            [EnumMember(Value = "activity_logs")]
            ActivityLogs,

            [EnumMember(Value = "challenges")]
            Challenges,

            [EnumMember(Value = "posts")]
            Posts,

            [EnumMember(Value = "workouts")]
            Workouts,

            [EnumMember(Value = "foods")]
            Foods
        }

        public enum RelatedModels
        {
            [EnumMember(Value = "activity_log")]
            ActivityLog,

            [EnumMember(Value = "challenge")]
            Challenge,
            
            [EnumMember(Value = "post")]
            Post,

            [EnumMember(Value = "workout")]
            Workout,

            [EnumMember(Value = "food")]
            Food,
        }

        public string Id { get; set; }
        public string RelatedId { get; set; }
        public List<string> Users { get; set; }

        /// <summary>
        /// StringEnumConverter maps JSON strings through the EnumMember values, so "activity_log"
        /// becomes RelatedModels.ActivityLog, and back again when serialized.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public RelatedModels RelatedModel { get; set; }

        public static async Task<Kudo> Get(IFenrevioApiService api, Entities entity, string entityId)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetKudo(entity.GetAttribute<EnumMemberAttribute>().Value,entityId));
        }

        public static async Task<bool> Delete(IFenrevioApiService api, Entities entity, string entityId)
        {
            // Any exception that escapes DefaultPolicy becomes false; true means the delete call
            // finished without throwing.
            try
            {
                await DefaultPolicy.ExecuteAsync(() => api.Service.DeleteKudo(entity.GetAttribute<EnumMemberAttribute>().Value, entityId));
            }
            catch (Exception)
            {              
                return false;
            }
            return true;
        }

        public static async Task<Kudo> Create(IFenrevioApiService api, Entities entity, string entityId)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.CreateKudo(entity.GetAttribute<EnumMemberAttribute>().Value, entityId));
        }
    }
}
