/*
 * Holds a user's shipping address as plain string fields, which stay null until set, on top of
 * WebDataObject.
 */
namespace fenreVio.Api.DataObjects
{
    public class UserShipping : WebDataObject
    {
        public string Address { get; set; }

        public string Address2 { get; set; }

        public string State { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Zip { get; set; }
    }
}
