namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A user's playlist usage for a month (/v1/rock_my_run/usages). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class RockMyRunUsage : WebDataObject
    {
    }
}
