namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A shoe log (/v1/shoe_logs). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class ShoeLog : WebDataObject
    {
    }
}
