/*
 * Describes a client device by its id, platform and app type identifier.
 */
namespace fenreVio.Api.DataObjects
{
    public class UserDevice : WebDataObject
    {
        public string DeviceId { get; set; }

        public string Platform { get; set; }

        public string AppTypeIdentifier { get; set; }
    }
}
