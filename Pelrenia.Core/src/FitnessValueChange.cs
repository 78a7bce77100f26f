namespace Pelrenia.Core
{
    /// <summary>
    /// One change of a fitness value: the value before and after.
    /// </summary>
    public class FitnessValueChange<T>
    {
        public FitnessValue Type { get; }
        public T Old { get; }
        public T Current { get; }

        public FitnessValueChange(FitnessValue type, T old, T current)
        {
            Type = type;
            Old = old;
            Current = current;
        }

        public override string ToString() => $"[{Type}: {Old} -> {Current}]";
    }

    /// <summary>
    /// A change of any fitness value, with the raw values as the console holds them.
    /// </summary>
    public class AnyFitnessValueChange : FitnessValueChange<object>
    {
        public AnyFitnessValueChange(FitnessValue type, object old, object current) : base(type, old, current)
        {
        }
    }
}
