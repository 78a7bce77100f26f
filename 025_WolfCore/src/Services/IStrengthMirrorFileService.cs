using Wolf.Core.Models;
using Wolf.Core.Services.Configuration;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The strength mirror's configuration file (vault/mirror .json on the device's storage).
    /// </summary>
    public interface IStrengthMirrorFileService : IConfigurationFileService<StrengthMirrorConfigFile>
    {
    }
}
