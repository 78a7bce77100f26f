/*
 * Builds the fragment-manager tag for a dialog from the last dot-separated segment of a view model
 * type name, either given directly or taken from a dialog fragment.
 */
using System;
using System.Linq;
using AndroidX.Fragment.App;

namespace Shire.Android.ShireMvx
{
    public static class ShireDialogFragmentUtil
    {
        public const string DialogFragmentTagFormat = "dialog_fragment_{0}";

        public static string GetTag(string vmName)
        {
            // Example: "A.B.FooViewModel" gives "dialog_fragment_FooViewModel"; a name with no
            // segments yields null, giving "dialog_fragment_".
            string frag = vmName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            return string.Format(DialogFragmentTagFormat, frag);
        }

        public static string GetTag(this ShireDialogFragment frag)
        {
            if (null == frag.ViewModel)
            {
                // Without a view model, the fragment's own full type name plus "Model" is used,
                // e.g. "A.Foo" gives "dialog_fragment_FooModel".
                return GetTag(frag.GetType().FullName + "Model");
            }

            return GetTag(frag.ViewModel.GetType().FullName);
        }
    }
}
