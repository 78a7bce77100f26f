/*
 * Declares one operation that takes a language code string.
 */
namespace Wolf.Core.Services.Broadcast
{
	public interface ISendBroadcastService
	{
		void SetLanguage(string languageCode);
	}
}
