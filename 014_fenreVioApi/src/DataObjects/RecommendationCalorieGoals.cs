namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Calorie goal recommendations (GET /v1/recommendations/calorie_goals). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RecommendationCalorieGoals : WebDataObject
    {
    }
}
