/*
 * Parameterless exception whose type alone, with no message or data, signals the condition.
 */
namespace fenreVio.Video
{
    public class MediaServicesWereResetException : System.Exception
    {
        public MediaServicesWereResetException()
            : base() { }
    }
}
