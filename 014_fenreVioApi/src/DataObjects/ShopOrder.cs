namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A shop order (POST /v1/shop_orders). Named by IFenrevioApi only; no caller reads its fields, so it holds none.
    /// </summary>
    public class ShopOrder : WebDataObject
    {
    }
}
