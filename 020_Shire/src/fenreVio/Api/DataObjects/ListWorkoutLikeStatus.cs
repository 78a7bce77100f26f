/*
 * Shapes the like status of a related item as the service returns it: the user, the item and its
 * model, the type, and any attached comments, each with its own type and date.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.Util;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class ListWorkoutLikeStatus
    {
        public string UserId { get; set; }
        public string RelatedId { get; set; }
        
        public string RelatedModel { get; set; }
        
        public string Type { get; set; }
        
        public List<ListWorkoutLikeComment> Comments { get; set; }
    }

    public class ListWorkoutLikeComment
    {

        public string Comment { get; set; }
        
        /// <summary>
        /// Type and Date are filled when deserialization writes them.
        /// </summary>
        public string Type { get; set; }
        
        /// <summary>
        /// Date goes through UnixTimeConverter instead of Newtonsoft's default date format.
        /// </summary>
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Date { get; set; }
    }
}
