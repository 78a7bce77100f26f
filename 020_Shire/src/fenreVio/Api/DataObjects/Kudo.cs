/*
 * Reads, creates and deletes the kudo attached to one entity. The entity kind is named in the
 * service call by the EnumMember value of Entities, so Entities.Posts is sent as "posts". A kudo
 * links a related item to the list of users who gave it, and RelatedModel is read and written
 * through StringEnumConverter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace fenreVio.Api.DataObjects
{
    public class Kudo : WebDataObject
    {
        /// <summary>
        /// These are the plural names passed to service calls; RelatedModels below holds the
        /// singular names used by the RelatedModel property.
        /// </summary>
        public enum Entities
        {
            [System.Runtime.Serialization.EnumMember(Value = "activity_logs")]
            ActivityLogs,
            [System.Runtime.Serialization.EnumMember(Value = "challenges")]
            Challenges,
            [System.Runtime.Serialization.EnumMember(Value = "posts")]
            Posts,
            [System.Runtime.Serialization.EnumMember(Value = "workouts")]
            Workouts,
            [System.Runtime.Serialization.EnumMember(Value = "foods")]
            Foods
        }

        public string Id { get; set; }
        public string RelatedId { get; set; }
        public List<string> Users { get; set; }
        public enum RelatedModels
        {
            [System.Runtime.Serialization.EnumMember(Value = "activity_log")]
            ActivityLog,
            [System.Runtime.Serialization.EnumMember(Value = "challenge")]
            Challenge,
            [System.Runtime.Serialization.EnumMember(Value = "post")]
            Post,
            [System.Runtime.Serialization.EnumMember(Value = "workout")]
            Workout,
            [System.Runtime.Serialization.EnumMember(Value = "food")]
            Food
        }

        /// <summary>
        /// StringEnumConverter writes and reads the EnumMember text, for example
        /// RelatedModels.ActivityLog as "activity_log", instead of the numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public RelatedModels RelatedModel { get; set; }

        public static async Task<Kudo> Get(IFenrevioApiService api, Entities entity, string entityId)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                // GetAttribute reads the EnumMemberAttribute on the enum value, and every Entities
                // member carries one.
                return await api.Service.GetKudo(entity.GetAttribute<System.Runtime.Serialization.EnumMemberAttribute>().Value, entityId);
            });
            return result;
        }

        /// <summary>
        /// Only this method turns failures into false; Get and Create let exceptions from
        /// DefaultPolicy reach the caller.
        /// </summary>
        public static async Task<bool> Delete(IFenrevioApiService api, Entities entity, string entityId)
        {
            try {
                await DefaultPolicy.ExecuteAsync (async () => {
                    await api.Service.DeleteKudo(entity.GetAttribute<System.Runtime.Serialization.EnumMemberAttribute>().Value, entityId);
                });
            } catch (Exception) {
                return false;
            }
            return true;
        }

        public static async Task<Kudo> Create(IFenrevioApiService api, Entities entity, string entityId)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.CreateKudo(entity.GetAttribute<System.Runtime.Serialization.EnumMemberAttribute>().Value, entityId);
            });
            return result;
        }
    }
}
