namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Steps recommendations (GET /v1/recommendations/steps). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RecommendationSteps : WebDataObject
    {
    }
}
