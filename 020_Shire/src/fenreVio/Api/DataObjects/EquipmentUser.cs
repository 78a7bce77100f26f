/*
 * Represents an equipment user record and its three API calls, each run through the inherited
 * DefaultPolicy. Get loads a user by id, Register posts this instance, and Update sends this
 * instance under its own Id. Register and Update return the server's object rather than changing
 * this one.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class EquipmentUser : WebDataObject
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public int SoftwareNumber { get; set; }
        public bool Marketing { get; set; }

        public static async Task<EquipmentUser> Get(IFenrevioApiService api, string Id)
        {
            var ret = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetEquipmentUser(Id);
            });
            return ret;
        }

        public async Task<EquipmentUser> Register(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.RegisterEquipmentUser(this);
            });
            return ret;
        }

        public async Task<EquipmentUser> Update(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // Id must be set before Update, since it names the record being updated.
                return await api.Service.UpdateEquipmentUser(this, Id);
            });
            return ret;
        }
    }
}
