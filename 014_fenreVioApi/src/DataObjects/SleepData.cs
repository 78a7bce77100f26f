namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Sleep periods to store (POST /v1/activity_logs/sleep). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class SleepData : WebDataObject
    {
    }
}
