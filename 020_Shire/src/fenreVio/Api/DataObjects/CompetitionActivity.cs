/*
 * Reads and deletes competition logs through the IIFitOmniusApi gateway service, wrapping each
 * call in DefaultPolicy. The five lists hold per-sample series for one log. Both methods catch
 * every exception left after the policy, log it with the id, and report failure as false or null
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Gateway;
using fenreVio.Logger;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class CompetitionActivity : WebDataObject
    {
        public List<double> watts { get; set; }
        public List<double> rpm { get; set; }
        public List<int> seconds { get; set; }
        public List<double> meters { get; set; }
        public List<double> xscore { get; set; }

        public static async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.GetGatewayService<IIFitOmniusApi>().DeleteCompetitionLog(id);
                });
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Error deleting {id} from omnius", e);
                return false;
            }

            return true;
        }

        public static async Task<CompetitionActivity> Get(IFenrevioApiService api, string id, IEnumerable<string> fields)
        {
            // Field names are joined with commas, so ["watts", "rpm"] gives "watts,rpm" and an
            // empty sequence gives an empty string.
            var fieldsString = string.Join(",", fields);

            try
            {
                var result = await DefaultPolicy.ExecuteAsync(async () =>
                {
                    var logs = await api.GetGatewayService<IIFitOmniusApi>().GetCompetitionLog(id, fieldsString);

                    return logs;
                });
                return result;
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Error getting {id} from omnius", e);
                return null;
            }
        }
    }
}
