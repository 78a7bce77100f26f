namespace fenreVio.Api.Google.Elevations
{
    /// <summary>The ground height in meters at a point.</summary>
    public class ElevationResults
    {
        public double Elevation { get; set; }

        public LatLng Location { get; set; }
    }
}
