/*
 * Declares stored music choices: the last station the user selected, and preferred station lists
 * keyed by string.
 */
using System.Collections.Generic;

namespace Wolf.Core.Services
{
    public interface IPersistentMusicSettings
    {
        string LastStationUserSelected { get; set; }
        Dictionary<string, List<string>> UserPreferredStations { get; set; }
    }
}
