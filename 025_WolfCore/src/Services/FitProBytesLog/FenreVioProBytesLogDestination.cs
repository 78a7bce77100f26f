/*
 * Declares a sink that takes log text one string at a time.
 */
namespace Wolf.Core.Services.FitProBytesLog
{
    public interface FenreVioProBytesLogDestination
    {
        void Append(string log);
    }
}
