namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Activity recommendations (GET /v1/recommendations/activity). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RecommendationActivity : WebDataObject
    {
    }
}
