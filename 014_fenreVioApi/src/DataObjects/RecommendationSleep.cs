namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Sleep recommendations (GET /v1/recommendations/sleep). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RecommendationSleep : WebDataObject
    {
    }
}
