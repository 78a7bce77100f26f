namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// Marks a workout runner whose workout needs no machine (strength): no control is sent to a
    /// console.
    /// </summary>
    public interface IEquipmentlessWorkoutRunner
    {
    }
}
