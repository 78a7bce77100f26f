/*
 * Adapts a list of measurement items by creating one MeasurementListItem per item and giving it
 * that item as its data context. Every position reports the same template id, so all rows share a
 * single view type.
 */
using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using Wolf.Android.Controls.MvxBindings;
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Views.Onboarding.Measurements
{
    class MeasurementSelectionAdapter : MvxListViewAdapter<object>
    {
        public MeasurementSelectionAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, int.MinValue)
        {
        }

        protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            // The templateId argument is ignored, because each row inflates its layout from its
            // own TemplateId.
            return new MeasurementListItem(Context) { DataContext = dataContext };
        }

        protected override int GetTemplateIdForPosition(int position)
        {
            return Resource.Id.vMeasurementItem;
        }
    }
}
