/*
 * Callback contract that receives one boolean value through OnBoolChanged.
 */
namespace Wolf.Android.Bindings
{
    public interface IOnBoolChanged
    {
        void OnBoolChanged(bool isFocused);
    }
}
