using System;
using System.Collections.Generic;
using MvvmCross.FieldBinding;

namespace Wolf.Core.Controls
{
    /// <summary>
    /// The pages of a view pager, as the view-model types shown in order, and the page shown now
    /// (the pager and the view model both move it).
    /// </summary>
    public class ViewPagerSource : List<Type>
    {
        public readonly INC<int> CurrentPage = new NC<int>(0);

        /// <summary>
        /// Moves to the next page, from the last back to the first.
        /// </summary>
        public void GoToNextPage()
        {
            if (Count == 0)
                return;

            CurrentPage.Value = (CurrentPage.Value + 1) % Count;
        }
    }
}
