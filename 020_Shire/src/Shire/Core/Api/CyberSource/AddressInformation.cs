namespace Shire.Core.Api.CyberSource
{
    /// <summary>
    /// The card holder's billing address, sent as the request's billTo fields.
    /// </summary>
    public class AddressInformation
    {
        public string Street { get; }
        public string City { get; }
        public string State { get; }
        public string PostalCode { get; }
        public string Country { get; }

        public AddressInformation(string street, string city, string state, string postalCode, string country)
        {
            Street = street;
            City = city;
            State = state;
            PostalCode = postalCode;
            Country = country;
        }
    }
}
