/*
 * Renders one measurement choice row in a list. It inflates its own layout into itself and then
 * binds the image, title and subtitle to a MeasurementInfo. The bindings are queued with DelayBind
 * and built only once a data context is assigned, which the adapter does right after constructing
 * the row. Disposing the row clears those bindings.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Onboarding.Measurements;

namespace Wolf.Android.Views.Onboarding.Measurements
{
    public class MeasurementListItem : LinearLayout, Wolf.Android.Controls.MvxBindings.IMvxListItem, MvvmCross.Binding.Droid.Views.IMvxListItemView
    {
        private IMvxBindingContext _bindingContext;
        public IMvxBindingContext BindingContext
        {
            get { return _bindingContext; }
            set { _bindingContext = value; }
        }

        public int TemplateId
        {
            // This id is used both as the layout inflated into this row and as the interface's
            // template id.
            get { return Resource.Layout.item_measurement_choice; }
        }

        public object DataContext
        {
            get { return _bindingContext.DataContext; }
            set
            {
                // The check compares object references, so assigning the same item again does
                // nothing.
                if (_bindingContext.DataContext == value) return;

                _bindingContext.DataContext = value;
            }
        }

        public MeasurementListItem(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public MeasurementListItem(Context context) : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            // Because attachToRoot is true, the inflated children sit directly inside this
            // LinearLayout, where the FindViewById calls below can reach them.
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            var img = FindViewById<BasicImageView>(Resource.Id.vMeasurementItemImage);
            var title = FindViewById<TextView>(Resource.Id.vMeasurementItemTitle);
            var subTitle = FindViewById<TextView>(Resource.Id.vMeasurementItemSubTitle);

            // Context must implement IMvxLayoutInflaterHolder, as MvvmCross Android activities do,
            // because any other context makes this cast throw.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);
            _bindingContext.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MeasurementListItem, MeasurementInfo>();
                // The image's ResourceId comes from SelectedMeasurement, passed through
                // MeasurementIconConverter.
                set.Bind(img).For(x => x.ResourceId).To(x => x.SelectedMeasurement).WithConversion(new MeasurementIconConverter());
                set.Bind(title).For(x => x.Text).To(x => x.Title);
                set.Bind(subTitle).For(x => x.Text).To(x => x.SubTitle);
                set.Apply();
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _bindingContext?.ClearAllBindings();
        }
    }
}
