// Stand-in for MvvmCross 5's binding: the members 024's views call that the other files lack.

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerCreateExtensions
    {
        /// <summary>Gives a view its own binding context (a cell or list item made in code), over the data context given.</summary>
        public static void CreateBindingContext(this IMvxBindingContextOwner view, object source = null)
            => view.BindingContext = new MvxBindingContext(source);
    }
}
