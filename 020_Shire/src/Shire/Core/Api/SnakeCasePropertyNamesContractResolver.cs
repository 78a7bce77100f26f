/*
 * Contract resolver that hands the underscore character to its base resolver as the separator for
 * property names.
 */
using Newtonsoft.Json.Serialization;

namespace Shire.Core.Api
{
    public class SnakeCasePropertyNamesContractResolver : DeliminatorSeparatedPropertyNamesContractResolver
    {
        public SnakeCasePropertyNamesContractResolver() : base('_')
        {
        }
    }
}
