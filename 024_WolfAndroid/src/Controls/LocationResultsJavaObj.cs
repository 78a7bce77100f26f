using fenreVio.Api.Google;

namespace Wolf.Android.Controls
{
	/// <summary>
	/// One place suggestion of the route-drawing search, held as a Java object so the search box's adapter can
	/// hand it out as an item.
	/// </summary>
	public class LocationResultsJavaObj : Java.Lang.Object
	{
		public LocationResultsJavaObj(PlaceAutoComplete.Prediction results)
		{
			Results = results;
		}

		public PlaceAutoComplete.Prediction Results { get; }
	}
}
