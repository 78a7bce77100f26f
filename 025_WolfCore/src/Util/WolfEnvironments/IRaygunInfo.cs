namespace Wolf.Core.Util.WolfEnvironments
{
    public interface IRaygunInfo
    {
        /// <summary>
        /// The crash-report client identifier for that environment.
        /// </summary>
        string ClientId(fenreVio.Api.Environments.IFenrevioEnvironment environment);
    }
}
