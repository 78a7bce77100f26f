namespace Wolf.Core.Util.WolfEnvironments
{
    public interface IRaygunInfo
    {
        /// <summary>
        /// Read-only client identifier.
        /// </summary>
        string ClientId { get;  }
    }
}
