/*
 * Request object for creating a club activity by email. Create sends it through the gateway inside
 * DefaultPolicy's ExecuteAsync and returns whatever that gateway call yields.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using Polly;

namespace Shire.Core.Api.FenreVio.DataObjects
{
    public class ClubActivity : WebDataObject
    {
        public string Email { get; set; }
        
        public ClubActivity(string email) => Email = email;

        public static async Task<ClubActivity> Create(IIFitGatewayApi gatewayApi, string email)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await gatewayApi.CreateClubActivity(new ClubActivity(email));
            });
            return result;
        }
    }
}
