using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects {

	/// <summary>
	/// The server's answer to whether the signed-in user's membership was renewed
	/// (<c>/v1/in_app_purchases/check_renewal</c>).
	/// </summary>
	public static class RenewalStatus {

		/// <summary>
		/// True only when the server answers that the membership was renewed; any other answer is
		/// false. Failures of the call reach the caller.
		/// </summary>
		public static async Task<bool> CheckStatus(IFenrevioApiService api) {
			var answer = await WebDataObject.DefaultPolicy.ExecuteAsync(() => api.Service.CheckRenewal());
			return bool.TryParse(answer?.Trim().Trim('"'), out var renewed) && renewed;
		}
	}
}
