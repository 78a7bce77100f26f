/*
 * Declares stored volumes for three channels: trainer, music and strength mirror system. Each has
 * a level, a muted flag, an update taking a commit flag, and an explicit commit to storage.
 * Trainer and music can also reset to their defaults, and two FeedFm flags are read-write.
 */
using MvvmCross.Plugins.Messenger;
using Shire.Core;

namespace Wolf.Core.Media.Services
{
    public interface IMediaSettings
    {
        float TrainerVolume { get; }
        bool TrainerVolumeMuted { get; }
        float MusicVolume { get; }
        bool MusicVolumeMuted { get; }
        float StrengthMirrorSystemVolume { get; }
        bool StrengthMirrorSystemVolumeMuted { get; }
        bool SecretSettingFeedFmOverrideUserStation { get; set; }
        bool HasDisabledFeedFmPlayback { get; set; }
        void CommitTrainerVolumeToStorage();
        void CommitMusicVolumeToStorage();
        void CommitStrengthMirrorSystemVolumeToStorage();
        void ResetTrainerVolumeToDefault();
        void ResetMusicVolumeToDefault();
        void UpdateTrainerVolume(float newVolume, bool commit);
        void UpdateMusicVolume(float newVolume, bool commit);
        void UpdateStrengthMirrorSystemVolume(float newVolume, bool commit);
    }

}
