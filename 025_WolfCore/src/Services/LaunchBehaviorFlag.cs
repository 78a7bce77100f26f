/*
 * Enumerates launch behaviors: two volume defaults and two versioned local-settings property
 * migrations.
 */
namespace Wolf.Core.Services
{
    public enum LaunchBehaviorFlag
    {
        DefaultSystemVolumeApplication,
        DefaultWorkoutVolumeMixerLevelsApplication,
        MigratePropertiesOutOfLocalSettingsV1,
        MigratePropertiesOutOfLocalSettingsV2
    }
}
