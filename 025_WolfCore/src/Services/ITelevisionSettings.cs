/*
 * Declares TV settings: a URL whose reset returns a string, and closed-caption flags for the user,
 * the club default and guests.
 */
namespace Wolf.Core.Services
{
    public interface ITelevisionSettings
    {
        string TelevisionUrl { get; set; }
        string ResetTelevisionUrl();
        bool ShowTvClosedCaptions { get; set; }
        void ResetShowTvClosedCaptions();
        bool ClubDefaultTvClosedCaptions { get; set; }
        bool GuestTvClosedCaptions { get; set; }
    }
}
