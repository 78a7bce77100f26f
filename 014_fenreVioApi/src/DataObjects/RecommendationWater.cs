namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Water recommendations (GET /v1/recommendations/water). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RecommendationWater : WebDataObject
    {
    }
}
