using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Api.FenreVio.DataObjects
{
    /// <summary>
    /// The public profile of a cohort user, as a competition shows it.
    /// </summary>
    public class Tron
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Avatar { get; set; }
        public string Gender { get; set; }
        public int Age { get; set; }

        /// <summary>
        /// One profile a user id, read through the API's user call (no users endpoint of the cohort service is
        /// declared). A failed call throws; the caller logs it.
        /// </summary>
        public static async Task<List<Tron>> GetTronUsers(IFenrevioApiService api, List<string> userIds)
        {
            var trons = new List<Tron>();
            foreach (var userId in userIds)
            {
                var user = await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetUser(userId)).ConfigureAwait(false);
                if (user != null)
                {
                    trons.Add(new Tron { Id = user.Id, Name = user.FullName.Trim(), Avatar = user.ImageUrl, Gender = user.Gender, Age = user.Age });
                }
            }
            return trons;
        }
    }
}
