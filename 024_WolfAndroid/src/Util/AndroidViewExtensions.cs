/*
 * Finds the topmost ancestor of a view by climbing parents while each one is a ViewGroup; a view
 * without a ViewGroup parent is returned itself.
 */
using Android.Views;

namespace Wolf.Android.Util
{
    public static class AndroidViewExtensions
    {
        public static View FindAbsoluteParentView(this View view)
        {
            // Try to cast to windows absolute parent
            ViewGroup viewGroup = view.Parent as ViewGroup;
            if (viewGroup == null)
                return view;

            while (viewGroup.Parent is ViewGroup viewGroupParent)
            {
                viewGroup = viewGroupParent;
            }

            return viewGroup;
        }
    }
}
