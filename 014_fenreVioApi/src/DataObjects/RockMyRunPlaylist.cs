namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// The month's playlists (GET /v1/rock_my_run/free_playlists). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RockMyRunPlaylist : WebDataObject
    {
    }
}
