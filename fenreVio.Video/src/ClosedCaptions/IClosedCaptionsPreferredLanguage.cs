/*
 * Contract for reading and setting a preferred closed caption language.
 */
namespace fenreVio.Video.ClosedCaptions
{
    public interface IClosedCaptionsPreferredLanguage
    {
        ClosedCaptionLanguage PreferredLanguage { get; set; }
    }
}
