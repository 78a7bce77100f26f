/*
 * Supplies the Raygun client id for an environment.
 */
using fenreVio.Api.Environments;
using fenreVio.Extensions;
using Wolf.Core.Util.WolfEnvironments;
using Environments = fenreVio.Api.Environments.Environments;

namespace Wolf.Android.Raygun
{
  public class RaygunClientInfo
    : IRaygunInfo
  {
    public string ClientId(IFenrevioEnvironment env)
    {
      bool isInternal = false;
      isInternal = true;
      // Because isInternal is true at this point, the choice depends on the environment alone: UAT
      // gets the first transformed key string, and every other environment gets the second.
      return (env.EnvironmentType == Environments.UAT && isInternal)
               ? fenreVio.Api.Support.StringExtensions.TransformString(new[] { "<raygun-api-key-uat>" })
               : fenreVio.Api.Support.StringExtensions.TransformString(new[] { "<raygun-api-key>" });
    }
  }
}
