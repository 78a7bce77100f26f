using Newtonsoft.Json;

namespace Shire.Android.Ipc
{
    /// <summary>
    /// One call between an IpcClient and the IpcService: the method's name, its data as JSON and the error
    /// the service answers with. It travels as JSON in the message's bundle.
    /// </summary>
    public class IpcObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
        public string Error { get; set; }

        public IpcObject()
        {
        }

        /// <summary>
        /// A string is sent as it is; any other value as its JSON.
        /// </summary>
        public IpcObject(string name, object data)
        {
            Name = name;
            Data = data as string ?? (data == null ? "" : JsonConvert.SerializeObject(data));
        }

        public string Serialize() => JsonConvert.SerializeObject(this);

        public static IpcObject Deserialize(string json) => JsonConvert.DeserializeObject<IpcObject>(json);
    }
}
