namespace Shire.Core.Services
{
  /// <summary>
  /// Base class for platform-specific classes that determine the
  /// version number of the app.
  /// </summary>
  public abstract class AppVersionService
  {
    protected AppVersionService()
    {
    }
    public abstract string AppVersion { get; }
    public abstract int BuildNumber { get; }

    /// <summary>
    /// Joins version and build with a dot, so "2.1" with build 40 gives "2.1.40".
    /// </summary>
    public string FullAppVersion
    {
      get
      {
        // DO NOT LOG since Log relies on this service
        return string.Join(".", AppVersion, BuildNumber.ToString());
      }
    }
  }
}
