// Stands in for ModernHttpClient's NativeMessageHandler: on this platform the managed handler does the work.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
