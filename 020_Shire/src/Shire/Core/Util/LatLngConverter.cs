/*
 * Converts between the two LatLng types by copying the same eight fields each way, so a round trip
 * keeps all of them.
 */
namespace Shire.Core.Util {
	public static class LatLngConverter {
		/// <summary>
		/// Extension method called as latLng.ToGoogleLatLng(); a null argument throws on the first
		/// field read.
		/// </summary>
		public static fenreVio.Api.Google.LatLng ToGoogleLatLng(this fenreVio.Api.DataObjects.LatLng latLng) {
			return new fenreVio.Api.Google.LatLng {
				Course = latLng.Course,
				Altitude = latLng.Altitude,
				HorizontalAccuracy = latLng.HorizontalAccuracy,
				VerticalAccuracy = latLng.VerticalAccuracy,
				Latitude = latLng.Latitude,
				Longitude = latLng.Longitude,
				SnappedToRoad = latLng.SnappedToRoad,
				Speed = latLng.Speed
			};
		}

		public static fenreVio.Api.DataObjects.LatLng ToLatLng(this fenreVio.Api.Google.LatLng latLng) {
			return new fenreVio.Api.DataObjects.LatLng {
				Course = latLng.Course,
				Altitude = latLng.Altitude,
				HorizontalAccuracy = latLng.HorizontalAccuracy,
				VerticalAccuracy = latLng.VerticalAccuracy,
				Latitude = latLng.Latitude,
				Longitude = latLng.Longitude,
				SnappedToRoad = latLng.SnappedToRoad,
				Speed = latLng.Speed
			};
		}
	}
}
