/*
 * Deserialization target that keeps only the country's ISO code from a country lookup.
 */
namespace fenreVio.Api.MaxMind.DataObjects
{
    public class CountryResponse
    {
        public CountryInfo Country { get; set; }

        public class CountryInfo
        {
            public string IsoCode { get; set; }
        }
    }
}
