using Newtonsoft.Json;

namespace Shire.Core.Util
{
    /// <summary>
    /// A deep copy made by writing the object to JSON and reading it back (what JSON does not
    /// carry, such as ignored members, is not copied).
    /// </summary>
    public static class JsonCloner
    {
        public static T CloneJson<T>(T source)
        {
            if (source == null)
                return default(T);

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
