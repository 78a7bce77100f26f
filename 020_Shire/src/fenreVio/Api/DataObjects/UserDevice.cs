/*
 * Holds a device's id, platform and app type identifier as web data.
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
