/*
 * Provides a binding target name whose value is its own property name.
 */
namespace Wolf.Android.Util
{
    public static class AndroidBindingNames
    {
        public static string VisibilityInvisible { get { return nameof(VisibilityInvisible); } }
    }
}
