/*
 * Picker contract with editable title and content text and an MvxSpinner.
 */
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Controls
{
    public interface ISettingsPicker
    {
        string Title { get; set; }
        string Content { get; set; }
        MvxSpinner Spinner { get; }
    }
}
