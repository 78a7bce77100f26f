/*
 * A map view that can be centered on a given latitude and longitude.
 */
using fenreVio.Api.Google;

namespace Wolf.Core.Interfaces
{
	public interface ICenterMapView
	{
		void CenterMapAtLocation(LatLng location);
	}
}
