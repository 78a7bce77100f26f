/*
 * A fragment that lists time zones and binds the list's items to FenrevioTimeZones and item clicks
 * to the SetTimeZone command. After the bindings are applied it gives the list a
 * TimeZoneViewAdapter, which builds a TimeZoneListItem for every item and reports one template id
 * for all positions.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding.TimeZone;

namespace Wolf.Android.Views.Onboarding.TimeZone
{
    public class TimeZoneView : BaseFragment<TimeZoneViewModel>
    {
        protected override int LayoutId => Resource.Layout.timezone_view;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Reads the views from the fragment's View property; the base OnViewCreated is not
            // called here.
            View.FindViewById<FenrevioTextView>(Resource.Id.timezone_description).Text = AppStrings.select_timezone_title;
            var list = View.FindViewById<MvxListView>(Resource.Id.timezone_list);
            using (var set = this.CreateBindingSet<TimeZoneView, TimeZoneViewModel>())
            {
                set.Bind(list).For(x => x.ItemsSource).To(x => x.FenrevioTimeZones);
                set.Bind(list).For(MvxBindingHelpers.ItemClickEvent(list)).To(x => x.SetTimeZone);
                set.Apply();
            }
            // The adapter is set after Apply. The cast uses as, so a binding context that does not
            // implement IMvxAndroidBindingContext reaches the adapter as null.
            list.Adapter = new TimeZoneViewAdapter(Activity, BindingContext as IMvxAndroidBindingContext);
        }

        /// <summary>
        /// This method is empty and does not call a base implementation.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }

    class TimeZoneViewAdapter : Wolf.Android.Controls.MvxBindings.MvxListViewAdapter<object>
    {
        public TimeZoneViewAdapter(global::Android.Content.Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, int.MinValue)
        {
        }

        public TimeZoneViewAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The templateId argument is ignored. Setting DataContext in the initializer triggers the
        /// row's delayed bindings straight away.
        /// </summary>
        protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            return new TimeZoneListItem(Context) { DataContext = dataContext };
        }

        protected override int GetTemplateIdForPosition(int position)
        {
            // The same id is returned for every position, so all rows share a single view type.
            return 2131690324;
        }
    }
}
