/*
 * Classifies a competition participant as the local user, the trainer, or someone else.
 */
namespace Shire.Core.Services.Competition
{
    public enum ParticipantType
    {
        You,
        Trainer,
        Other
    }
}
