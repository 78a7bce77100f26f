namespace Shire.Core.Api.Apple.Interfaces
{
	/// <summary>
	/// This interface contains a method to obtain the base64-string representation of the receipt. This method exists in the app as 
	/// the encapsulation of this on the iOS platform is done as a deprecated way that is not overridable at the shire library level.
	/// </summary>
	public interface IReceiptDataFetcher
	{
		/// <summary>
		/// Extracts the receipt data.
		/// </summary>
		/// <returns>The receipt data.</returns>
		string ExtractReceiptData();
	}
}
