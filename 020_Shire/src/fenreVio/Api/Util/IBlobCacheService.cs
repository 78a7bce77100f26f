/*
 * Wraps secure and local-machine blob caches. Flush stores a value and GetFromCache reads it back
 * under a key. The key is built from the value name, an optional origin class, an optional user id
 * and a temp flag.
 */
using System.Threading.Tasks;
using Akavache;

namespace fenreVio.Api.Util
{
    public interface IBlobCacheService
    {
        IBlobCache Secure { get; set; }

        IBlobCache LocalMachine { get; }

        void Wipe();

        Task Flush(object value, string valueName, string originClassName = null, string userSpecificId = "", bool temp = false);

        /// <summary>
        /// defaultValue is what the caller wants when nothing is stored; it is default(T) unless
        /// given.
        /// </summary>
        Task<T> GetFromCache<T>(string valueName, string originClassName = null, string userSpecificId = "", bool temp = false, T defaultValue = default(T));
    }
}
