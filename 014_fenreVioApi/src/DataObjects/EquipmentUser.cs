/*
 * Represents an equipment user: email, console software number and marketing opt-in. It wraps the
 * get, register and update calls, each run through DefaultPolicy without caching, and exceptions
 * reach the caller.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Refit;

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
            return await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetEquipmentUser(Id).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends this instance and returns the service's reply without changing this object, so the
        /// returned value is the one holding any server-assigned fields.
        /// </summary>
        public async Task<EquipmentUser> Register(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.RegisterEquipmentUser(this).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        public async Task<EquipmentUser> Update(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => {
                // The record to update is chosen by this instance's own Id, which is passed
                // alongside the body.
                return await api.Service.UpdateEquipmentUser(this, Id).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }
    }
}
