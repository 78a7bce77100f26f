namespace Wolf.Android.RetailDemo.Views
{
    /// <summary>
    /// The workout types the mirror's demo marketing page lists; each value is the index of its
    /// title in the page's list (one to nine in the layout).
    /// </summary>
    public enum RDMStrengthMirrorWorkoutType
    {
        BodyConceptEnergize,
        Pilates,
        Boxing,
        Yoga,
        HIIT,
        Stretching,
        JumpBoard,
        Meditation,
        BarreFlow
    }
}
