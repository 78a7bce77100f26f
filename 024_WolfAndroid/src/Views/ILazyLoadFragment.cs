/*
 * Single-method contract with a parameterless Populate call.
 */
namespace Wolf.Android.Views
{
    public interface ILazyLoadFragment
    {
        void Populate();
    }
}
