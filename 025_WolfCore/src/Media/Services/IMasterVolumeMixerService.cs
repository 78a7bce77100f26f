/*
 * Declares a master volume that scales the individual levels and commits them in a separate call.
 */
namespace Wolf.Core.Media.Services
{
    public interface IMasterVolumeMixerService
    {
        float UserDisplayedMasterVolume { get; }
        void ScaleVolumeLevels(float masterLevel);
        void CommitVolumeLevels();
    }
}
