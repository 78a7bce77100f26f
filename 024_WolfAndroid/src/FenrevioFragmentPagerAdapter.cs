using AndroidX.Fragment.App;
using Android.Views;
using Java.Lang;
using System.Collections.Generic;

namespace Wolf.Android
{
    public class FenrevioFragmentPagerAdapter : FragmentPagerAdapter
    {
        readonly List<AndroidX.Fragment.App.Fragment> fragments;

        public FenrevioFragmentPagerAdapter(AndroidX.Fragment.App.FragmentManager fragmentManager, List<AndroidX.Fragment.App.Fragment> fragments) : base(fragmentManager)
        {
            this.fragments = fragments;
        }

        public override int Count => fragments.Count;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // The fragment id is stored as the container tag before the base adapter creates or
            // reattaches the fragment.
            container.Tag = (Java.Lang.Object)fragments[position].Id;
            return base.InstantiateItem(container, position);
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            return fragments[position];
        }

        /// <summary>
        /// The base implementation is not called, so the fragment is not detached and its view stays
        /// for when the page comes back; a child's tag is no view, so nothing is removed either.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            try
            {
                // A missing child at this position is skipped, and any other exception is
                // swallowed so paging continues.
                container.RemoveView(container.GetChildAt(position)?.Tag as global::Android.Views.View);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The list passed in the constructor is shared and grows here; the pager is told to
        /// refresh afterwards.
        /// </summary>
        public void AddAdapterData(AndroidX.Fragment.App.Fragment fragment)
        {
            fragments.Add(fragment);
            NotifyDataSetChanged();
        }
    }
}
