namespace fenreVio.Api.Google.Elevations
{
    /// <summary>The ground height in meters at a point, and the sample spacing it was taken at.</summary>
    public class ElevationResults
    {
        public double Elevation { get; set; }

        public LatLng Location { get; set; }

        public double Resolution { get; set; }
    }
}
