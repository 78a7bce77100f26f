/*
 * Trainer profile data: names, title, about text and two image URLs. Get fetches a trainer by id
 * from api.Service inside DefaultPolicy. Each call goes straight to the service.
 */
using Akavache;
using fenreVio.Api.Gateway.DataObjects;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class Trainer : WebDataObject
    {
        public string Id { get; set; }

        public string ProfileImageUrl { get; set; }
        public string FullImageUrl { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string Title { get; set; }
        public string About { get; set; }


        public static async Task<Trainer> Get(IFenrevioApiService api, string id, bool force = false)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetTrainer(id);
            });
        }
    }
}
