/*
 * Declares the Refit client that asks the wolf-updates service which app, brainboard or Android
 * update applies to a given user key.
 */
using System.Threading.Tasks;
using Refit;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.ConsoleAppsUpdates;

namespace fenreVio.Api.Gateway
{
	public interface IJalneRexUpdatesApi : IGenericFenreVioGatewayApi
	{
		[Get("/wolf-updates/user/{userKey}/apps")]
		[Headers("Authorization: Bearer")]
		Task<InfoContainer> GatewayDetermineAppUpdate(string userkey);

		/// <summary>
		/// Both the user key and the software number are placed into the path.
		/// </summary>
		[Get("/wolf-updates/user/{userKey}/brainboard/{softwareNumber}")]
		[Headers("Authorization: Bearer")]
		Task<BrainboardUpdate> GatewayDetermineBrainboardUpdate(string userkey, int softwareNumber);

		/// <summary>
		/// baseVersion in the path tells the service which Android version the device is starting
		/// from.
		/// </summary>
		[Get("/wolf-updates/user/{userKey}/android/{baseVersion}")]
		[Headers("Authorization: Bearer")]
		Task<AndroidFirmwareUpdate> GatewayDetermineAndroidUpdates(string userKey, string baseVersion);
	}
}
