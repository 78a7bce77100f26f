namespace fenreVio.Api.Gateway
{
    /// <summary>
    /// Marks a Refit client of one of the gateway's services, so the API service can keep one of
    /// each kind and hand it out by type.
    /// </summary>
    public interface IGenericFenreVioGatewayApi
    {
    }
}
