namespace Pelrenia.Core.DataObjects
{
    /// <summary>
    /// A key the console reports: the user, the key's id, its type and one more word the console
    /// sends along.
    /// </summary>
    public class KeyObj
    {
        public int UserId { get; }
        public ulong Id { get; }
        public int Type { get; }
        public int Unknown { get; }

        public KeyObj(int userId, ulong id, int type, int unknown)
        {
            UserId = userId;
            Id = id;
            Type = type;
            Unknown = unknown;
        }

        public override bool Equals(object obj) =>
            obj is KeyObj k && k.UserId == UserId && k.Id == Id && k.Type == Type && k.Unknown == Unknown;

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => $"[KeyObj: UserId={UserId}, Id={Id}, Type={Type}, Unknown={Unknown}]";
    }

    /// <summary>
    /// Keys a console can report as pressed.
    /// </summary>
    public enum KeyCode
    {
        Unknown = 0,
        WorkoutStart,
        WorkoutPause,
        SpeedUp,
        SpeedDown,
        InclineUp,
        InclineDown,
        VolumeUp,
        VolumeDown,
        VolumeMute,
        FanUp,
        FanDown,
        SetCst
    }
}
