/*
 * Base type for tuner replies, carrying any error text.
 */
namespace Shire.Core.Api.Tuner
{
    public class Response
    {
        public string Error { get; set; }
    }
}
