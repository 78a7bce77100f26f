/*
 * Holds trainer profile data loaded from the service under DefaultPolicy, with a deep-clone method
 * for IDeepCloneable. The file also declares FacebookLinkingException, which carries only a
 * message.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Extensions;
using Shire.Core;

namespace fenreVio.Api.DataObjects
{
    public class Trainer : WebDataObject, IDeepCloneable<Trainer>
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string ShortBio { get; set; }
        public string LongBio { get; set; }
        public string ProfileImageUrl { get; set; }
        public string ProfileImageThumbnailUrl { get; set; }
        public List<Callout> Callouts { get; set; }

        public static async Task<Trainer> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // Every call goes to the service under DefaultPolicy; nothing here reads or writes a
            // cache.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetTrainer(id));
        }

        public Trainer DeepClone()
        {
            var clone = new Trainer
            {
                Id = this.Id,
                FirstName = this.FirstName,
                LastName = this.LastName,
                Title = this.Title,
                ShortBio = this.ShortBio,
                LongBio = this.LongBio,
                ProfileImageUrl = this.ProfileImageUrl,
                ProfileImageThumbnailUrl = this.ProfileImageThumbnailUrl
            };

            // A null Callouts list stays null in the clone rather than becoming an empty list.
            if (this.Callouts != null)
            {
                // ToList makes a new list, so adding or removing callouts on the clone leaves the
                // original list alone. The Callout objects themselves are shared, so editing a
                // callout's Title changes it in both.
                clone.Callouts = Callouts.ToList();
            }

            return clone;
        }

        /// <summary>
        /// The non-generic interface member returns the same typed clone, so callers holding only
        /// IDeepCloneable get identical copying.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        public class Callout
        {
            public string Title { get; set; }
            public string Description { get; set; }
        }
    }
}

namespace fenreVio.Api.DataObjects
{
    public class FacebookLinkingException : Exception
    {
        public FacebookLinkingException(string message) : base(message)
        {

        }
    }
}
